/*
 * Turns any object into a JSON string using Newtonsoft.Json's default settings, so enums are
 * written as numbers.
 */
using Newtonsoft.Json;

namespace Echo.MessageSerializerDeserializer
{
    public static class Helper
    {
        public static string ToJSON(dynamic o)
        {
            return JsonConvert.SerializeObject(o);
        }
    }
}
