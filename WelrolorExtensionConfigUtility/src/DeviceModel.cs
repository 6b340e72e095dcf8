/*
 * Holds one device's ID, IP, firmware, entity type and its button, video input, EDID and HDCP
 * settings, all filled by the constructor and kept in public fields that can be changed
 * afterwards.
 */
using Echo.Messages.Enums;
using System.Collections.Generic;

namespace WelrolorExtensionConfigUtility
{
    internal class DeviceModel
    {
        /// <summary>
        /// The numbers are explicit and Automatic is 32, not 2, so any integer cast to this enum
        /// must use exactly these values.
        /// </summary>
        public enum VideoInputEnum
        {
            HDMI = 0,
            DisplayPort = 1,
            Automatic = 32
        }

        public string DeviceID;
        public string IP;
        public string Firmware;
        public EntityTypeEnum EntityType;

        public bool Button0Enabled;
        public VideoInputEnum VideoInput;
        public string EDID;

        public List<int> ButtonActionList;
        public bool HDCPEnabled;
        public bool HDCP22Disabled;

        public DeviceModel(string deviceID, string ip, string firmware, EntityTypeEnum entityType, bool button0Enabled, VideoInputEnum videoInput, string edid, List<int> buttonActionList, bool hdcpEnabled, bool hdcp22Disabled)
        {
            this.DeviceID = deviceID;
            this.IP = ip;
            this.Firmware = firmware;
            this.EntityType = entityType;
            this.Button0Enabled = button0Enabled;
            this.VideoInput = videoInput;
            this.EDID = edid;
            // The list is stored by reference, so later changes the caller makes to it show up
            // here.
            this.ButtonActionList = buttonActionList;
            this.HDCPEnabled = hdcpEnabled;
            this.HDCP22Disabled = hdcp22Disabled;
        }
    }
}
