/*
 * Turns request objects into the one-line text commands sent to the control server, reads JSON
 * into message objects, and rebuilds a device's settings as a list of property-set requests. Each
 * Serialize overload formats one request type, and the generic Serialize<T> uses dynamic dispatch
 * to reach the overload for the object's runtime type. Join serialization adds a video clause
 * through a SerializeForJoinRequest overload, also chosen at runtime. The property extraction
 * gathers universal settings first, then either receiver or transmitter settings, all aimed at the
 * "all" target group. The class holds no fields, so every result depends only on the arguments.
 */
using Echo.Messages;
using Echo.Messages.IxtaRio.Requests;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Echo.MessageSerializerDeserializer
{
    /// <summary>
    /// Has no instance state, so callers need no particular order of calls.
    /// </summary>
    public class IxtaRio : IMessageSerializerDeserializer
    {
        /// <summary>
        /// Parses with Json.NET's default settings; malformed JSON surfaces to the caller as a
        /// Json.NET exception.
        /// </summary>
        public void Deserialize<T>(string json, out T dest)
        {
            dest = (T)JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Same parsing as the generic overload, fixed to JoinRequest.
        /// </summary>
        public void DeserializeJoinRequest(string json, out JoinRequest dest)
        {
            dest = (JoinRequest)JsonConvert.DeserializeObject<JoinRequest>(json);
        }


        public void Serialize(DeviceOrDeviceGroupInformationRequest o, out string dest)
        {
            // A non-empty Target wins; when Target is null or empty, the TargetGroup enum name is
            // written instead, and most overloads below repeat this rule. For example, Target ""
            // with TargetGroup ALL and a Subset named X gives "get ALL X". Trim drops the trailing
            // space when the last value renders empty.
            dest = string.Format("get {0} {1}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Subset.ToString()).Trim();
        }

        /// <summary>
        /// The control server has no command for this: a subscription is read from the destination's
        /// device information.
        /// </summary>
        public void Serialize(IsSubscribedRequest o, out string dest)
        {
            // The target comes from the join's destination, or from its destination groups when no
            // destination is set, so the check reads the receiving side's device information.
            dest = string.Format("get {0} device", string.IsNullOrEmpty(o.JoinRequest.Destination) ? o.JoinRequest.DestinationGroups.ToString() : o.JoinRequest.Destination).Trim();
        }

        public void Serialize(UpdateFirmwareRequest o, out string dest)
        {
            // When FileName is null or empty, the format leaves a trailing space that Trim
            // removes, leaving "update <target>".
            dest = string.Format("update {0} {1}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.FileName).Trim();
        }

        public void Serialize(TestMemoryRequest o, out string dest)
        {
            dest = string.Format("test {0} {1}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, "memory").Trim();
        }

        public void Serialize(ModeHumanRequest o, out string dest)
        {
            // IsOn is the only input: true writes "on", false writes "off".
            dest = string.Format("mode human {0}", o.IsOn ? "on" : "off").Trim();
        }

        public void Serialize(QuitRequest o, out string dest)
        {
            dest = string.Format("quit").Trim();
        }

        public void Serialize(RequireRequest o, out string dest)
        {
            // Module name and version are written as they are, separated by one space.
            dest = string.Format("require {0} {1}", o.ModuleName, o.Version).Trim();
        }

        public void Serialize(VersionRequest o, out string dest)
        {
            dest = string.Format("version").Trim();
        }

        public void Serialize(EventsRequest o, out string dest)
        {
            // With no LastEventID the text is "event " and Trim reduces it to "event"; LastEventID
            // 42 gives "event 42".
            dest = string.Format("event {0}", o.LastEventID.HasValue ? o.LastEventID.Value.ToString() : string.Empty).Trim();
        }

        public void Serialize(JoinRequest o, out string dest)
        {
            // The command is "join source:type:txIndex destination[:subscription]:rxIndex",
            // followed by an optional video clause.
            StringBuilder sb = new StringBuilder();
            // The trailing space in the format separates an appended video clause. The
            // subscription segment is left out for StreamTypes.NONE. For example, Source "tx1",
            // Type HDMI, IndexTX 0, Destination "rx1", SubscriptionType NONE and IndexRX 0 give
            // "join tx1:HDMI:0 rx1:0 ".
            sb.AppendFormat("join {0}:{1}:{2} {3}{4}:{5} ", o.Source, o.Type, o.IndexTX, string.IsNullOrEmpty(o.Destination) ? o.DestinationGroups.ToString() : o.Destination, o.SubscriptionType == StreamTypes.NONE ? string.Empty : string.Format(":{0}", o.SubscriptionType), o.IndexRX);
            // A video clause is added only for HDMI joins that carry a SetVideoRequest; other
            // stream types ignore it.
            if(o.Type == StreamTypes.HDMI && o.SetVideoRequest!= null)
            {
                string str = string.Empty;
                // The dynamic cast picks the SerializeForJoinRequest overload by the runtime type
                // of SetVideoRequest; a runtime type with no matching overload fails at binding
                // time with a RuntimeBinderException.
                this.SerializeForJoinRequest((dynamic)o.SetVideoRequest, out str);
                sb.Append(str);
            }
            // Trim removes the separator space left by the format when no video clause was
            // appended.
            dest = sb.ToString().Trim();
        }

        public void Serialize(LeaveRequest o, out string dest)
        {
            // int.MinValue in Index means "no index". Destination "rx1", SubscriptionType HDMI and
            // Index 0 give "leave rx1:HDMI:0"; with Index int.MinValue the result is "leave
            // rx1:HDMI".
            dest = string.Format("leave {0}:{1}{2}", string.IsNullOrEmpty(o.Destination) ? o.DestinationGroup.ToString() : o.Destination, o.SubscriptionType, o.Index == int.MinValue ? "" : string.Format(":{0}",o.Index)).Trim();
        }

        public void Serialize(ListFirmwareRequest o, out string dest)
        {
            dest = string.Format("list firmware").Trim();
        }

        public void Serialize(ListMulticastRequest o, out string dest)
        {
            dest = string.Format("list multicast").Trim();
        }

        public void Serialize(ModeAsyncRequest o, out string dest)
        {
            dest = string.Format("mode async {0}", o.IsOn ? "on" : "off").Trim();
        }

        public void Serialize(ModeFilterRS232Request o, out string dest)
        {
            // The on/off value is written after the filter_rs232_event mode name.
            dest = string.Format("mode filter_rs232_event {0}", o.IsOn ? "on" : "off").Trim();
        }

        public void Serialize(ModeSplitHDMIAudioRequest o, out string dest)
        {
            dest = string.Format("mode split_hdmi_audio {0}", o.IsOn ? "on" : "off").Trim();
        }

        public void Serialize(RebootRequest o, out string dest)
        {
            // Uses the same Target-or-TargetGroup rule as the "get" command.
            dest = string.Format("reboot {0}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target).Trim();
        }

        public void Serialize(ResultCompletionRequest o, out string dest)
        {
            // The server's request ID is written as is, to ask for that request's completion
            // result.
            dest = string.Format("request {0}", o.RequestID).Trim();
        }

        public void Serialize(ResultCompletionSettingsChangedRequest o, out string dest)
        {
            // The cast gives the argument the base static type, so overload resolution picks the
            // ResultCompletionRequest overload instead of this one; without it the call would
            // recurse into itself. The three overloads below rely on the same cast.
            this.Serialize(o as ResultCompletionRequest, out dest);
        }

        public void Serialize(ResultCompletionSendInfraredRequest o, out string dest)
        {
            this.Serialize(o as ResultCompletionRequest, out dest);
        }

        public void Serialize(ResultCompletionSendRS232Request o, out string dest)
        {
            this.Serialize(o as ResultCompletionRequest, out dest);
        }

        public void Serialize(ResultCompletionSendFirmwareUpdateProgressRequest o, out string dest)
        {
            this.Serialize(o as ResultCompletionRequest, out dest);
        }

        public void Serialize(SendInfraredRequest o, out string dest)
        {
            // HexData is passed through unchanged; no encoding or validation happens here.
            dest = string.Format("send {0} infrared {1}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.HexData).Trim();
        }

        public void Serialize(SendRS232Request o, out string dest)
        {
            // A port is written as a suffix on rs232 only when present: Port 2 gives "send tx1
            // rs232:2 <data>", and no port gives "send tx1 rs232 <data>".
            dest = string.Format("send {0} rs232{1} {2}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Port.HasValue ? ":" + o.Port.ToString() : string.Empty, o.Data).Trim();
        }

        public void Serialize(SetEDIDRequest o, out string dest)
        {
            dest = string.Format("set {0} edid {1}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.HexData).Trim();
        }

        /// <summary>
        /// No Trim is applied here, and the mode enum name is written as ToString renders it.
        /// </summary>
        public void Serialize(SetGPIORequest o, out string dest)
        {
            // The value is only appended in OUTPUT mode, and it follows the mode name with no
            // space between them.
            dest = string.Format("set {0} gpio {1} mode {2}{3}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Index, o.Mode, o.Mode == GPIOMode.OUTPUT ? o.Value.ToString() : string.Empty);
        }

        public void Serialize(SetIPRequest o, out string dest)
        {
            // Only Target is used here, with no TargetGroup fallback, so this command always
            // addresses a single named device.
            dest = string.Format("set {0} ip mode {1}", o.Target, o.Type);
            // The address clause is added only when address, mask and gateway are all non-empty;
            // if any one is missing, only the mode is sent.
            if(!string.IsNullOrEmpty(o.Address) && !string.IsNullOrEmpty(o.Mask) && !string.IsNullOrEmpty(o.Gateway))
            {
                dest += string.Format(" address {0} mask {1} gateway {2}", o.Address, o.Mask, o.Gateway);
                dest = dest.Trim();
            }
        }

        public void Serialize(SetPropertyRequest o, out string dest)
        {
            // Key and Value are placed as they are; the property requests built further down fill
            // this format.
            dest = string.Format("set {0} property {1} {2}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Key, o.Value).Trim();
        }

        public void Serialize(SetVideoGenlockRequest o, out string dest)
        {
            dest = string.Format("set {0} video genlock", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target).Trim();
        }

        public void Serialize(SetVideoGenlockScalingRequest o, out string dest)
        {
            // The text carries width, height and fps after genlock_scaling.
            dest = string.Format("set {0} video genlock_scaling size {2} {3} fps {4}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.AspectRatioMode, o.Width, o.Height, o.Fps).Trim();
        }

        public void Serialize(SetVideoFastswitchRequest o, out string dest)
        {
            // The aspect ratio mode comes directly after "fastswitch", followed by size and fps.
            dest = string.Format("set {0} video fastswitch {1} size {2} {3} fps {4}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.AspectRatioMode, o.Width, o.Height, o.Fps).Trim();
        }

        public void Serialize(SetVideoWallRequest o, out string dest)
        {
            // WallFastSwitchMode turns "wall" into "wall_fs". The numbers follow in a fixed order:
            // size, fps, offset, keep, then the viewport as left, top, width and height.
            dest = string.Format("set {0} video wall{1} size {2} {3} fps {4} offset {5} {6} keep {7} {8} viewport {9} {10} {11} {12}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.WallFastSwitchMode ? "_fs" : string.Empty, o.Width, o.Height, o.Fps, o.HorizontalOffset, o.VerticalOffset, o.HorizontalKeep, o.VerticalKeep, o.DestLeft, o.DestTop, o.DestWidth, o.DestHeight).Trim();
        }

        public void Serialize(SetMultiviewRequest o, out string dest)
        {
            // The video arguments are written through their own ToString, so their text form is
            // set by that type.
            dest = string.Format("set {0} multiview {1} {2}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.LayoutName, o.VideoArgs.ToString()).Trim();
        }

        public void Serialize(SetScalerRequest o, out string dest)
        {
            dest = string.Format("set {0} scaler size {1} {2}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Width, o.Height).Trim();
        }

        /// <summary>
        /// The join clauses leave out any target, because the join line already names both ends;
        /// Trim removes the leading space, and the separator comes from the join format.
        /// </summary>
        public void SerializeForJoinRequest(SetVideoGenlockRequest o, out string dest)
        {
            dest = string.Format(" video genlock").Trim();
        }

        public void SerializeForJoinRequest(SetVideoGenlockScalingRequest o, out string dest)
        {
            dest = string.Format(" video genlock_scaling").Trim();
        }

        public void SerializeForJoinRequest(SetVideoFastswitchRequest o, out string dest)
        {
            // The aspect ratio mode is optional here; when it has no value, an empty string takes
            // its place.
            dest = string.Format(" video fastswitch {0} size {1} {2} fps {3}", o.AspectRatioMode.HasValue ? o.AspectRatioMode.Value.ToString() : string.Empty, o.Width, o.Height, o.Fps).Trim();
        }

        public void SerializeForJoinRequest(SetVideoWallRequest o, out string dest)
        {
            // The wall clause carries only size, fps and offsets, without the keep and viewport
            // values of the standalone wall command.
            dest = string.Format(" video wall size {0} {1} fps {2} offset {3} {4}", o.Width, o.Height, o.Fps, o.HorizontalOffset, o.VerticalOffset);
        }

        public void Serialize(LayoutCreateRequest o, out string dest)
        {
            // Layout commands name the layout first and the action second, unlike the device
            // commands that name the target first.
            dest = string.Format("layout {0} create size {1} {2}", o.Name, o.Width, o.Height);
        }

        public void Serialize(LayoutDeleteRequest o, out string dest)
        {
            dest = string.Format("layout {0} delete", o.Name);
        }

        public void Serialize(LayoutDescribeRequest o, out string dest)
        {
            dest = string.Format("layout {0} describe", o.Name);
        }

        public void Serialize(ListLayoutRequest o, out string dest)
        {
            dest = "list layout";
        }

        public void Serialize(LayoutTableRequest o, out string dest)
        {
            // Table, string type and data are written in that order, separated by spaces.
            dest = string.Format("layout {0} table {1} {2} {3}", o.Name, o.Table, o.StringType, o.Data);
        }

        public void Serialize(LayoutWindowRequest o, out string dest)
        {
            // Delete and IsBlack count only when set to true. Delete
            // takes priority over IsBlack, and IsBlack takes priority over position and size.
            if(o.Delete.HasValue && o.Delete.Value)
            {
                // A window delete needs only the layout name and window index.
                dest = string.Format("layout {0} window {1} delete", o.Name, o.Index);
            }
            else
            {
                if(o.IsBlack.HasValue && o.IsBlack.Value)
                {
                    dest = string.Format("layout {0} window {1} target black", o.Name, o.Index);
                }
                else
                {
                    // SurfaceIndex is the window's target, which links the window to a surface
                    // defined by the layout surface command.
                    dest = string.Format("layout {0} window {1} position {2} {3} size {4} {5} target {6}", o.Name, o.Index, o.HorizontalPosition, o.VerticalPosition, o.Width, o.Height, o.SurfaceIndex);
                }
            }
        }

        public void Serialize(LayoutSurfaceRequest o, out string dest)
        {
            // Delete is a plain boolean here, unlike the nullable flags of the window request;
            // false always means position and size.
            if(o.Delete)
            {
                dest = string.Format("layout {0} surface {1} delete", o.Name, o.Index);
            }
            else
            {
                dest = string.Format("layout {0} surface {1} position {2} {3} size {4} {5}", o.Name, o.Index, o.HorizontalPosition, o.VerticalPosition, o.Width, o.Height);
            }
        }

        public void Serialize(SwitchRequest o, out string dest)
        {
            StringBuilder sb = new StringBuilder();
            // With no destination IP address the switch goes to a named receiver; otherwise it
            // goes to the IP address, with no subscription type or RX index.
            if (string.IsNullOrEmpty(o.DestinationIPAddress))
            {
                // The source falls back to TargetGroup when empty. The subscription segment is
                // left out for StreamTypes.NONE, as in join.
                sb.AppendFormat("switch {0}:{1}:{2} {3}{4}:{5}", string.IsNullOrEmpty(o.Source) ? o.TargetGroup.ToString() : o.Source, o.Type, o.IndexTX, o.Destination, o.SubscriptionType == StreamTypes.NONE ? string.Empty : string.Format(":{0}", o.SubscriptionType), o.IndexRX);
            }
            else
            {
                sb.AppendFormat("switch {0}:{1}:{2} {3}", string.IsNullOrEmpty(o.Source) ? o.TargetGroup.ToString() : o.Source, o.Type, o.IndexTX, o.DestinationIPAddress);
            }
            // The whole command is lowercased, so enum names and device names are sent in lower
            // case: "switch TX1:HDMI:0 RX1:0" becomes "switch tx1:hdmi:0 rx1:0".
            dest = sb.ToString().Trim().ToLower();
        }

        public void Serialize(StopRequest o, out string dest)
        {
            // The stop target has three forms: target, target:type, or target:type:index. An index
            // is used only when a type is present.
            string stopType = string.Empty;
            if(o.Type.HasValue)
            {
                if(o.Index.HasValue)
                {
                    stopType = string.Format("{0}:{1}:{2}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Type.Value, o.Index.Value);
                }
                else
                {
                    // Without an index, a target "tx1" and type HDMI give "tx1:HDMI".
                    stopType = string.Format("{0}:{1}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Type);
                }
            }
            else
            {
                stopType = string.Format("{0}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target);
            }

            // Free adds the word "free" after the target, for example "stop tx1:HDMI:0 free".
            if(o.Free)
            {
                dest = string.Format("stop {0} free", stopType).Trim();
            }
            else
            {
                dest = string.Format("stop {0}", stopType).Trim();
            }
        }

        public void Serialize(StartRequest o, out string dest)
        {
            string startType = string.Empty;
            // Like stop, an index is written only with a type; the multicast address is written
            // only when type and index are both present.
            if (o.Type.HasValue)
            {
                if (o.Index.HasValue)
                {
                    if(string.IsNullOrEmpty(o.MulticastAddress))
                    {
                        startType = string.Format("{0}:{1}:{2}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Type.Value, o.Index.Value);
                    }
                    else
                    {
                        // The address follows the target after a space: "tx1:HDMI:0 <address>".
                        startType = string.Format("{0}:{1}:{2} {3}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Type.Value, o.Index.Value, o.MulticastAddress);
                    }
                    
                }
                else
                {
                    startType = string.Format("{0}:{1}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target, o.Type);
                }
            }
            else
            {
                startType = string.Format("{0}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target);
            }

            dest = string.Format("start {0}", startType).Trim();
        }

        public void Serialize(FactoryResetRequest o, out string dest)
        {
            // Uses the same Target-or-TargetGroup rule as reboot.
            dest = string.Format("factory {0}", string.IsNullOrEmpty(o.Target) ? o.TargetGroup.ToString() : o.Target).Trim();
        }

        public void Serialize<T>(T obj, out string dest)
        {
            // The dynamic cast moves overload choice to run time, so a caller holding a request
            // through a base type or a generic parameter still reaches the overload for its actual
            // type.
            this.Serialize((dynamic)obj, out dest);
        }

        public List<SetPropertyRequest> DeserializeConfigurableProperties(DeviceOrDeviceGroupInformationResponse o)
        {
            // Only the first device of the response is used; an empty device collection throws
            // before any property is built.
            DeviceObject data = o.ResponseResult.Devices[0];

            return DeserializeConfigurableProperties(data);
        }

        public List<SetPropertyRequest> DeserializeConfigurableProperties(DeviceObject sourceDevice)
        {
            // The order of the result is universal properties, then receiver or transmitter
            // properties.
            List<SetPropertyRequest> propList = new List<SetPropertyRequest>();

            //Universal props
            propList.AddRange(this.DeserializeUniversalConfigurableProperties(sourceDevice));

            // Determine TX or RX
            if (sourceDevice.IsReceiver)
            {
                propList.AddRange(this.DeserializeReceiverConfigurableProperties(sourceDevice));
            }
            else
            {
                propList.AddRange(this.DeserializeTransmitterConfigurableProperties(sourceDevice));
            }

            return propList;
        }

        /// <summary>
        /// Every property built below uses TargetGroups.ALL and an empty target, with keys in the
        /// nodes[TYPE:index].configuration path form.
        /// </summary>
        private List<SetPropertyRequest> DeserializeUniversalConfigurableProperties(DeviceObject sourceDevice)
        {
            List<SetPropertyRequest> propList = new List<SetPropertyRequest>();

            SetPropertyRequest prop = null;

            // Device name
            if (sourceDevice != null && sourceDevice.Configuration != null && !string.IsNullOrEmpty(sourceDevice.Configuration.DeviceName))
            {
                // An empty target with TargetGroups.ALL means that Serialize(SetPropertyRequest)
                // writes "all" as the target, unless the caller sets Target before sending.
                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "configuration.device_name", sourceDevice.Configuration.DeviceName);
                propList.Add(prop);
            }

            // Button, LED and UART properties are added in that order, after the device name.
            propList.AddRange(this.DeserializeButtonConfigurableProperties(sourceDevice));

            propList.AddRange(this.DeserializeLEDConfigurableProperties(sourceDevice));

            propList.AddRange(this.DeserializeUARTConfigurableProperties(sourceDevice));

            // The enable flag and the color are added together, and only when the device has a
            // color generator node with a loaded configuration.
            if (sourceDevice.HasNodeColorGenerator && sourceDevice.ColorGeneratorConfig != null)
            {
                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[COLOR_GENERATOR:0].configuration.enable", sourceDevice.ColorGeneratorConfig.Enable.ToString());
                propList.Add(prop);

                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[COLOR_GENERATOR:0].configuration.color", sourceDevice.ColorGeneratorConfig.Color);
                propList.Add(prop);
            }
            return propList;
        }

        private List<SetPropertyRequest> DeserializeReceiverConfigurableProperties(DeviceObject sourceDevice)
        {
            List<SetPropertyRequest> propList = new List<SetPropertyRequest>();

            string value = string.Empty;
            SetPropertyRequest prop = null;

            if (sourceDevice.HasNodeAnalogAudioOutput && sourceDevice.AnalogAudioOuput != null)
            {
                // The Main selection is written as its underlying integer value, not as its enum
                // name.
                value = ((int)sourceDevice.AnalogAudioOuput.Main).ToString();
                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[ANALOG_AUDIO_OUTPUT:0].inputs[main:0].configuration.source.value", value);
                propList.Add(prop);
            }

            // The audio source is set on the HDMI encoder's audio input, and only when that node
            // exists and was loaded.
            if (sourceDevice.HasNodeHDMIEncoder && sourceDevice.HdmiEncoderNode != null)
            {
                value = sourceDevice.HdmiEncoderNode.SourceSelection.Value.ToString();
                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[HDMI_ENCODER:0].inputs[audio:0].configuration.source.value", value);
                propList.Add(prop);
            }

            return propList;
        }

        private List<SetPropertyRequest> DeserializeTransmitterConfigurableProperties(DeviceObject sourceDevice)
        {
            List<SetPropertyRequest> propList = new List<SetPropertyRequest>();

            string value = string.Empty;
            SetPropertyRequest prop = null;

            // Node 1 = Analog Audio I/O
            if (sourceDevice.HasNodeAnalogAudioInputOutput)
            {
                // Finds the first ANALOG_AUDIO_INPUT_OUTPUT node and its "main" input, comparing
                // names case-insensitively. First throws InvalidOperationException when either is
                // missing, so this relies on HasNodeAnalogAudioInputOutput matching the node list.
                if(sourceDevice.Nodes.Where(x=>x.Type == NodeType.ANALOG_AUDIO_INPUT_OUTPUT).First().Inputs.Where(i => i.Name.ToLower() == "main").First().Configuration.SourceSelection != null)
                {
                    // The direction is taken from the node's configuration, which must be an
                    // AnalogAudioInputOutputNodeConfig; any other configuration type throws
                    // InvalidCastException.
                    value = ((AnalogAudioInputOutputNodeConfig)sourceDevice.Nodes.Where(x => x.Type == NodeType.ANALOG_AUDIO_INPUT_OUTPUT).First().Configuration).Direction.ToString();
                    prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[ANALOG_AUDIO_INPUT_OUTPUT:0].configuration.direction", value);
                    propList.Add(prop);
                }
            }

            if (sourceDevice.HasNodeHDMIDecoder)
            {
                // The connector option and the HDCP flags are checked on their own, so either
                // group can be emitted without the other.
                if (sourceDevice.ConnectorOptions != null)
                {
                    value = sourceDevice.ConnectorOptions.Value.ToString();
                    prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[HDMI_DECODER:0].inputs[main:0].configuration.source.value", value);
                    propList.Add(prop);
                }

                if (sourceDevice.HDMIDecoder != null)
                {
                    // HDCP support enable and HDCP 2.2 support disable are always added as a pair.
                    value = sourceDevice.HDMIDecoder.HdcpSupportEnable.ToString();
                    prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[HDMI_DECODER:0].configuration.hdcp_support_enable", value);
                    propList.Add(prop);
                    value = sourceDevice.HDMIDecoder.Hdcp22SupportDisable.ToString();
                    prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[HDMI_DECODER:0].configuration.hdcp_22_support_disable", value);
                    propList.Add(prop);
                }
            }

            return propList;
        }

        private List<SetPropertyRequest> DeserializeLEDConfigurableProperties(DeviceObject sourceDevice)
        {
            List<SetPropertyRequest> propList = new List<SetPropertyRequest>();

            if (sourceDevice.HasNodeLED)
            {
                // The LED function is read only behind HasNodeLED, which is expected to mean
                // LedConfig and its Function are present.
                string value = sourceDevice.LedConfig.Function.Value.ToString();
                SetPropertyRequest prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[LED:0].configuration.function.value", value);
                propList.Add(prop);
            }

            return propList;
        }

        private List<SetPropertyRequest> DeserializeButtonConfigurableProperties(DeviceObject sourceDevice)
        {
            List<SetPropertyRequest> propList = new List<SetPropertyRequest>();

            // The left button maps to BUTTON:0 and the right button to BUTTON:1; either one can be
            // added without the other.
            if (sourceDevice.ButtonLeft != null)
            {
                SetPropertyRequest prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[BUTTON:0].configuration.action.value", sourceDevice.ButtonLeft.Action.Value.ToString());
                propList.Add(prop);
            }

            if (sourceDevice.ButtonRight != null)
            {
                SetPropertyRequest prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, "nodes[BUTTON:1].configuration.action.value", sourceDevice.ButtonRight.Action.Value.ToString());
                propList.Add(prop);
            }

            return propList;
        }


        private List<SetPropertyRequest> DeserializeUARTConfigurableProperties(DeviceObject sourceDevice)
        {
            List<SetPropertyRequest> propList = new List<SetPropertyRequest>();

            // Each UART node adds four properties in a fixed order: baud rate, data bits, stop
            // bits, parity. They are keyed by the node's own Index, so node index 1 gives
            // "nodes[UART:1].configuration.baud_rate".
            foreach (NodeObject node in sourceDevice.Nodes.Where(x => x.Type == NodeType.UART))
            {
                // The configuration of each UART node is cast to UartNodeConfig; a node with
                // another configuration type throws InvalidCastException.
                string value = ((UartNodeConfig)node.Configuration).BaudRate.ToString();
                string key = string.Format("nodes[UART:{0}].configuration.baud_rate", node.Index);
                SetPropertyRequest prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, key, value);
                propList.Add(prop);

                value = ((UartNodeConfig)node.Configuration).DataBits.ToString();
                key = string.Format("nodes[UART:{0}].configuration.data_bits", node.Index);
                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, key, value);
                propList.Add(prop);

                value = ((UartNodeConfig)node.Configuration).StopBits.ToString();
                key = string.Format("nodes[UART:{0}].configuration.stop_bits", node.Index);
                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, key, value);
                propList.Add(prop);

                value = ((UartNodeConfig)node.Configuration).Parity.ToString();
                key = string.Format("nodes[UART:{0}].configuration.parity", node.Index);
                prop = new SetPropertyRequest(TargetGroups.ALL, string.Empty, key, value);
                propList.Add(prop);
            }

            return propList;
        }
    }
}
