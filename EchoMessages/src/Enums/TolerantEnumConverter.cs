/*
 * A Json.NET converter that reads enums leniently. A string token matches member names ignoring
 * case, and an integer token must equal a defined value. Anything else falls back: non-nullable
 * targets get a member named NULL_SOURCE, NONE or UNKNOWN, else the first name, and nullable
 * targets get null. Writing emits the value's name as a string.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Echo.Messages.Enums
{
    /// <summary>
    /// A tolerant Enum JSON Converter which does not care about case and considers the last enum
    /// with NULL_SOURCE as fallback, then NONE, then UNKNOWN, then the first one.
    /// </summary>
    public class TolerantEnumConverter : JsonConverter
    {
        /// <summary>
        /// Accepts both plain and Nullable enums by unwrapping the underlying type first.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            
            Type t = IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
            return t.IsEnum;
        }

        
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            
            bool isNullable = IsNullableType(objectType);
            Type t = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;

            var names = Enum.GetNames(t).ToList();

            if (reader.TokenType == JsonToken.String)
            {
                string enumText = reader.Value.ToString();
                if (!String.IsNullOrEmpty(enumText))
                {
                    // Of several names differing only in case, the last in Enum.GetNames order
                    // wins; with members Auto and AUTO in that order, "auto" gives AUTO.
                    string match = names.Where(n => String.Equals(n, enumText, StringComparison.OrdinalIgnoreCase)).LastOrDefault();
                    if (match != null)
                    {
                        return Enum.Parse(t, match);
                    }
                }
            }
            else if (reader.TokenType == JsonToken.Integer)
            {
                int enumVal = Convert.ToInt32(reader.Value);
                // A number counts only if it is a defined value; 7 for an enum holding 0 to 3
                // falls through to the fallback.
                if (((int[])Enum.GetValues(t)).Contains(enumVal))
                {
                    return Enum.Parse(t, enumVal.ToString());
                }
            }

            // A JSON null, an empty or unknown name, an undefined number and any other token type
            // all arrive here.
            if (!isNullable)
            {
                // retrieving enum fallback
                string enumFallback = names.Where(n => string.Equals(n, "NULL_SOURCE", StringComparison.OrdinalIgnoreCase)).LastOrDefault();

                if (enumFallback == null)
                {
                    enumFallback = names.Where(n => string.Equals(n, "NONE", StringComparison.OrdinalIgnoreCase)).LastOrDefault();

                    if (enumFallback == null)
                    {
                        enumFallback = names.Where(n => string.Equals(n, "UNKNOWN", StringComparison.OrdinalIgnoreCase)).LastOrDefault();

                        if (enumFallback == null)
                        {
                            // First() throws on an enum with no members, since names is then
                            // empty.
                            enumFallback = names.First();
                        }
                    }
                }

                return Enum.Parse(t, enumFallback);
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ToString gives the member name, or digits for a value with no defined member.
            writer.WriteValue(value.ToString());
        }

        private bool IsNullableType(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
    }
       
}
