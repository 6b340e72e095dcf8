/*
 * Pairs a HasErrorCode flag with an integer ErrorCode; the class does not tie them together, so
 * readers decide what ErrorCode means when the flag is false.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages
{
    public class DeviceErrorStatus
    {
        public bool HasErrorCode { get; set; }
        public int ErrorCode { get; set; }

        public DeviceErrorStatus(bool has_error_code, int error_code)
        {
            HasErrorCode = has_error_code;
            ErrorCode = error_code;
        }
    }
}
