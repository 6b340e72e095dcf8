/*
 * Mirrors the receiver getter. It locates index 0 of the analog audio output or HDMI encoder node,
 * then that node's main or audio input, and writes the integer into SourceSelection.Value instead
 * of replacing the config. Construction throws for a non-receiver device, after the base rejects a
 * null one. Each method returns this for chaining.
 */
using System;
using System.Linq;
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Service.AccessControl
{
    [System.Obsolete("ReceiverDeviceObjectPropertySetter is no longer used.", true)]
    public class ReceiverDeviceObjectPropertySetter : DeviceObjectPropertySetter
    {
        public ReceiverDeviceObjectPropertySetter(DeviceObject device) : base(device)
        {
            if (!device.IsReceiver)
            {
                throw new Exception("Not receiver");
            }
        }

        public ReceiverDeviceObjectPropertySetter SetAnalogAudioOutput(int value)
        {
            var analog = Device.Nodes.Where(n => n.Type == NodeType.ANALOG_AUDIO_OUTPUT && n.Index == 0).First();
            var main = analog.Inputs.Where(i => i.Name.ToLower() == "main" && i.Index == 0).First();
            // Edits the input's existing configuration in place rather than assigning a new one.
            main.Configuration.SourceSelection.Value = value;
            return this;
        }

        public ReceiverDeviceObjectPropertySetter SetHdmiEncoderAudio(int value)
        {
            var hdmi_encoder = Device.Nodes.Where(n => n.Type == NodeType.HDMI_ENCODER && n.Index == 0).First();
            var audio = hdmi_encoder.Inputs.Where(i => i.Name.ToLower() == "audio" && i.Index == 0).First();
            audio.Configuration.SourceSelection.Value = value;
            return this;
        }
    }
}
