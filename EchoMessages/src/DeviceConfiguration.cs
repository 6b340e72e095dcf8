/*
 * Carries a device's name and locate-mode flag, both set through the constructor; DeviceName is
 * marked with the SystemTag attribute.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages
{
    public class DeviceConfiguration
    {
        [SystemTag]
        public string DeviceName { get; set; }

        public bool LocateMode { get; set; }

        public DeviceConfiguration(string device_name, bool locate_mode)
        {
            DeviceName = device_name;
            LocateMode = locate_mode;
        }
    }
}
