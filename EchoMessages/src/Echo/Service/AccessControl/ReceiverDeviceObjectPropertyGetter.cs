/*
 * Reads receiver-only settings by going from a node at index 0 to one of its named inputs and
 * returning that input's SourceSelection.Value. The constructor throws unless the device is a
 * receiver. The base runs first, so a null device fails there before IsReceiver is read.
 */
using System;
using System.Linq;
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Service.AccessControl
{
    [System.Obsolete("ReceiverDeviceObjectPropertyGetter is no longer used.", true)]
    public class ReceiverDeviceObjectPropertyGetter : DeviceObjectPropertyGetter
    {
        public ReceiverDeviceObjectPropertyGetter(DeviceObject device) : base(device)
        {
            if (!device.IsReceiver)
            {
                throw new Exception("Not receiver");
            }
        }

        public int GetAnalogAudioOutput()
        {
            var analog = Device.Nodes.Where(n => n.Type == NodeType.ANALOG_AUDIO_OUTPUT && n.Index == 0).First();
            // ToLower makes the name match case-insensitive, so "Main" and "MAIN" both match; only
            // input index 0 is read.
            var main = analog.Inputs.Where(i => i.Name.ToLower() == "main" && i.Index == 0).First();
            return main.Configuration.SourceSelection.Value;
        }

        public int GetHdmiEncoderAudio()
        {
            var hdmi_encoder = Device.Nodes.Where(n => n.Type == NodeType.HDMI_ENCODER && n.Index == 0).First();
            var audio = hdmi_encoder.Inputs.Where(i => i.Name.ToLower() == "audio" && i.Index == 0).First();
            return audio.Configuration.SourceSelection.Value;
        }
    }
}
