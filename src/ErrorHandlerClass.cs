namespace ErrorHandler
{
    /// <summary>
    /// The larger program's error handler; AutoAllocateTable creates one and calls no member of it.
    /// </summary>
    public class ErrorHandlerClass
    {
    }
}
