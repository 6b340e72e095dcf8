/*
 * Reports a device's memory test result by device ID; the MemoryTestResult value goes to JSON by
 * member name through StringEnumConverter.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Echo.Messages
{
    public class TestResultObject
    {
        public string DeviceID { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public MemoryTestResult Memory { get; set; }

        public TestResultObject(string device_id, MemoryTestResult memory)
        {
            DeviceID = device_id;
            Memory = memory;
        }
    }
}
