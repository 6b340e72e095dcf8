/*
 * Sends string data for one table of a named layout. The table name and string type are enums
 * serialized by name, and Data is stored as given.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class LayoutTableRequest
    {
        public string Name { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public TableNames Table { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public StringType StringType { get; set; }
        public string Data { get; set; }

        public LayoutTableRequest(string name, TableNames table, StringType stringType, string data)
        {
            this.Name = name;
            this.Table = table;
            this.StringType = stringType;
            this.Data = data;
        }
    }
}
