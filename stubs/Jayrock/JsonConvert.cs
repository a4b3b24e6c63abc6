// Stand-in for Jayrock's Jayrock.Json.Conversion.JsonConvert, which NuGet does not serve: only the
// member this library calls, handing the work on to Newtonsoft.Json (a DataTable becomes an array
// of row objects).
namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        public static string ExportToString(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }
    }
}
