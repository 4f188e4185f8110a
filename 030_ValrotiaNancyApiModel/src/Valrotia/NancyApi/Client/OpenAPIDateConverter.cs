using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Client
{
    /// <summary>
    /// Reads and writes a date without its time ("yyyy-MM-dd"), for model members that hold a date.
    /// </summary>
    public class OpenAPIDateConverter : IsoDateTimeConverter
    {
        public OpenAPIDateConverter()
        {
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
