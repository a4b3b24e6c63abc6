namespace Common
{
    /// <summary>
    /// The larger program's JSON helper for seating plans; AutoAllocateTable creates one and calls
    /// no member of it.
    /// </summary>
    public class TableChairsJson
    {
    }
}
