/*
 * Writes transmitter settings in place on the device's nodes: the analog audio direction, the HDMI
 * decoder's main input source, and the EDID and HDCP settings. The constructor requires
 * IsTransmitter, after the base has rejected a null device. Each setter returns this for chaining.
 */
using System;
using System.Linq;
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Service.AccessControl
{
    [System.Obsolete("TransmitterDeviceObjectPropertySetter is no longer used.", true)]
    public class TransmitterDeviceObjectPropertySetter : DeviceObjectPropertySetter
    {
        public TransmitterDeviceObjectPropertySetter(DeviceObject device) : base(device)
        {
            if (!device.IsTransmitter)
            {
                throw new Exception("Not transmitter");
            }
        }

        public TransmitterDeviceObjectPropertySetter SetAnalogAudioInputOutput(Direction value)
        {
            var analog = Device.Nodes.Where(n => n.Type == NodeType.ANALOG_AUDIO_INPUT_OUTPUT && n.Index == 0).First();
            ((AnalogAudioInputOutputNodeConfig)analog.Configuration).Direction = value;
            return this;
        }

        public TransmitterDeviceObjectPropertySetter SetConnector(ConnectorType value)
        {
            var hdmi_decoder = Device.Nodes.Where(n => n.Type == NodeType.HDMI_DECODER && n.Index == 0).First();
            var main = hdmi_decoder.Inputs.Where(i => i.Name.ToLower() == "main" && i.Index == 0).First();
            // Stores the enum's underlying integer, the inverse of the getter's cast back to
            // ConnectorType.
            main.Configuration.SourceSelection.Value = (int)value;
            return this;
        }

        public TransmitterDeviceObjectPropertySetter SetEDIDAndHDCP(EDIDAndHDCPSettings settings)
        {
            var hdmi_decoder = Device.Nodes.Where(n => n.Type == NodeType.HDMI_DECODER && n.Index == 0).First();
            HdmiDecoderNodeConfig hdmi_decoder_settings = hdmi_decoder.Configuration;

            // A null Edid leaves the decoder's current EDID in place, while both HDCP flags below
            // are overwritten in every call.
            if(settings.Edid != null)
            {
                // BitConverter gives dash-separated hex pairs, and Replace joins them, so bytes
                // {0x00, 0xFF, 0x12} become "00FF12".
                hdmi_decoder_settings.Edid = System.BitConverter.ToString(settings.Edid).Replace("-", "");
            }
            hdmi_decoder_settings.HdcpSupportEnable = settings.EnableHdcp;
            hdmi_decoder_settings.Hdcp22SupportDisable = settings.DisableHdcp22;

            return this;
        }
    }
}
