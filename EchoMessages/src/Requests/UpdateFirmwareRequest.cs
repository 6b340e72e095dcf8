using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;

namespace Echo.Messages.Requests
{
    /// <summary>
    /// FileName carries only the name and extension, not the file contents; the receiver must
    /// already have the file.
    /// </summary>
    public class UpdateFirmwareRequest
    {
        /// <summary>
        /// The target device or group of devices
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup { get; set; }

        public string Target { get; set; } = null;

        /// <summary>
        /// File name and extension of the firmware file
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Updates a target with a file name and extension included. 
        /// </summary>
        public UpdateFirmwareRequest(TargetGroups targetGroup, string target, string fileName)
        {
            TargetGroup = targetGroup;
            Target = target;
            FileName = fileName;
        }
    }
}
