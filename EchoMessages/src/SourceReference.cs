/*
 * Points at the source of something by a reference class, a type string and an index string, all
 * set together by the constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class SourceReference
    {
        public enum RefClasses
        {
            NODE,
            SUBSCRIPTION,
            AUTOMATIC,
            UNKNOWN,
            DEVICE,
        }

        /// <summary>
        /// StringEnumConverter makes Json.NET write RefClass by member name, such as "NODE",
        /// instead of its number, so reordering the enum members leaves the JSON unchanged.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public RefClasses RefClass { get; set; }
        public string RefType { get; set; }
        public string RefIndex { get; set; }

        public SourceReference(RefClasses ref_class, string ref_type, string ref_index)
        {
            RefClass = ref_class;
            RefType = ref_type;
            RefIndex = ref_index;
        }
    }
}
