/*
 * Reads transmitter settings: the analog audio direction, the HDMI decoder's main input source as
 * a ConnectorType, and the decoder's HDCP flags. The constructor throws unless IsTransmitter is
 * set, after the base has rejected a null device. Each lookup takes the first node of its type at
 * index 0, and First throws when there is none.
 */
using System;
using System.Linq;
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Service.AccessControl
{
    [System.Obsolete("TransmitterDeviceObjectPropertyGetter is no longer used.", true)]
    public class TransmitterDeviceObjectPropertyGetter : DeviceObjectPropertyGetter
    {
        public TransmitterDeviceObjectPropertyGetter(DeviceObject device) : base(device)
        {
            if (!device.IsTransmitter)
            {
                throw new Exception("Not transmitter");
            }
        }

        public Direction GetAnalogAudioInputOutput()
        {
            var analog = Device.Nodes.Where(n => n.Type == NodeType.ANALOG_AUDIO_INPUT_OUTPUT && n.Index == 0).First();
            return ((AnalogAudioInputOutputNodeConfig)analog.Configuration).Direction;
        }

        public ConnectorType GetConnector()
        {
            var hdmi_decoder = Device.Nodes.Where(n => n.Type == NodeType.HDMI_DECODER && n.Index == 0).First();
            var main = hdmi_decoder.Inputs.Where(i => i.Name.ToLower() == "main" && i.Index == 0).First();
            // The stored integer is cast straight to ConnectorType; a value with no named member
            // still converts without error.
            return (ConnectorType)main.Configuration.SourceSelection.Value;
        }

        public EDIDAndHDCPSettings GetEDIDAndHDCP()
        {
            var hdmi_decoder = Device.Nodes.Where(n => n.Type == NodeType.HDMI_DECODER && n.Index == 0).First();
            HdmiDecoderNodeConfig settings = hdmi_decoder.Configuration;

            // Edid stays null in the result, so passing this object back to SetEDIDAndHDCP keeps
            // the decoder's current EDID.
            return new EDIDAndHDCPSettings
            {
                EnableHdcp = settings.HdcpSupportEnable,
                DisableHdcp22 = settings.Hdcp22SupportDisable
            };
        }
    }
}
