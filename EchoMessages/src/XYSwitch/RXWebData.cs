/*
 * Holds a device's ID, switch index, name, aliased IDs and lock flag, and derives three read-only
 * display strings from AliasedDeviceID: a CSS class, a tooltip in HTML markup and a display name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Echo.Messages.XYSwitch
{
    public class RXWebData
    {
        public string DeviceID { get; set; }
        public uint XYSwitchIndex { get; set; }
        public string DeviceName { get; set; }
        public List<string> AliasedDeviceID { get; set; }
        public bool IsLocked { get; set; }

        public string ClassNeeded
        {
            get
            {
                // Two or more aliases give the class name font-italic, the same point at which
                // DisplayName switches to the alias count; a null list or one with fewer than two
                // gives an empty string.
                if (AliasedDeviceID != null && AliasedDeviceID.Count > 1)
                {
                    return "font-italic";
                }

                return string.Empty;
            }
        }

        public string ToolTipHTML
        {
            get
            {
                StringBuilder response = new StringBuilder();

                if (AliasedDeviceID != null)
                {
                    // Each alias becomes its own div in list order, so ["a", "b"] gives
                    // <div>a</div><div>b</div>; a null or empty list gives an empty string.
                    AliasedDeviceID.ForEach(x =>
                    {
                        response.AppendFormat("<div>{0}</div>", x);
                    });
                }

                return response.ToString();
            }
        }

        public string DisplayName
        {
            get
            {
                // With 0 or 1 alias the device name is shown; with 3 aliases the result is "Alias
                // 3 Devices"; a null list, which occurs only if null is assigned through the
                // setter, gives an empty string.
                if (AliasedDeviceID != null && AliasedDeviceID.Count < 2)
                {
                    return DeviceName;
                }

                if(AliasedDeviceID != null)
                {
                    return string.Format("Alias {0} Devices", AliasedDeviceID.Count);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Starting with an empty alias list and empty strings lets the getters return the device
        /// name rather than an empty string until null is assigned.
        /// </summary>
        public RXWebData()
        {
            AliasedDeviceID = new List<string>();
            DeviceName = string.Empty;
            DeviceID = string.Empty;
        }
    }
}
