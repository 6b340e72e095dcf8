/*
 * Converts message objects to and from JSON with Newtonsoft.Json, and implements
 * IMessageSerializerDeserializer. Nearly every Serialize overload builds its own settings, ignores
 * reference loops and writes compact single-line JSON; the SetMultiviewRequest overload instead
 * writes enums as their names. Deserialize is a plain typed read, while DeserializeJoinRequest
 * pulls each field out by name with a default when it is missing. It then picks the concrete video
 * request class from the nested DisplayMode value. Reading configurable properties is handed off
 * to IxtaRio, so both transports share one path for it.
 */
using Echo.Messages;
using Echo.Messages.Config.Requests;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Requests.VideoFormatArguments;
using Echo.Messages.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using DisplayMode = Echo.Messages.Requests.DisplayMode;

namespace Echo.MessageSerializerDeserializer
{
    /// <summary>
    /// Holds no fields, so instances carry no state between calls and each method can be called in
    /// any order.
    /// </summary>
    public class RabbitMQ : IMessageSerializerDeserializer
    {
        /// <summary>
        /// Throws a JsonReaderException on malformed text; for the literal JSON null, a
        /// reference-type T comes back as null rather than throwing.
        /// </summary>
        public void Deserialize<T>(string json, out T dest)
        {
            dest = JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// The configurable properties do not depend on the transport: the control-server rules apply.
        /// </summary>
        public List<SetPropertyRequest> DeserializeConfigurableProperties(DeviceOrDeviceGroupInformationResponse o)
        {
            // A new IxtaRio is made on every call, so nothing is cached or shared; the list
            // returned is whatever that instance produces.
            return new IxtaRio().DeserializeConfigurableProperties(o);
        }

        /// <summary>
        /// Same delegation as the overload above, taking a DeviceObject instead of an information
        /// response.
        /// </summary>
        public List<SetPropertyRequest> DeserializeConfigurableProperties(DeviceObject device)
        {
            return new IxtaRio().DeserializeConfigurableProperties(device);
        }

        public void DeserializeJoinRequest(string json, out JoinRequest dest)
        {
            // The text must have a JSON object at its root, since it is read into a JObject; each
            // field below then starts from a default and is overwritten only when its property is
            // present.
            JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);

            // Source
            string source = string.Empty;
            // Property names are matched exactly and case-sensitively, so "source" would be
            // treated as missing and leave the empty default.
            var foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "Source");
            if (foundProperty != null)
            {
                // The property's single child is its value token. For a JSON string, ToString
                // gives the bare text without quotes; for a JSON null it gives an empty string.
                source = foundProperty.FirstOrDefault().ToString();
            }

            // Type
            StreamTypes type = StreamTypes.NONE;
            // The same foundProperty variable is reused for every lookup, so each block must
            // assign it before testing it against null.
            foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "Type");
            if (foundProperty != null)
            {
                // The value is parsed case-insensitively, so "none" and "NONE" give the same
                // member. A numeric string is also accepted as the underlying value, while an
                // unknown name or an empty or null value throws ArgumentException.
                type = (StreamTypes)Enum.Parse(typeof(StreamTypes), foundProperty.FirstOrDefault().ToString(), true);
            }

            // IndexTX
            int indexTX = 0;
            foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "IndexTX");
            if (foundProperty != null)
            {
                // Int32.Parse works on the token text, so both 3 and "3" give 3. A fractional
                // value such as 2.5, a null or an out-of-range number throws instead of being
                // truncated or defaulted.
                indexTX = Int32.Parse(foundProperty.FirstOrDefault().ToString());
            }

            // Destination
            string destination = string.Empty;
            // A Destination absent from the message leaves string.Empty, the same value as an
            // explicit null.
            foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "Destination");
            if (foundProperty != null)
            {
                destination = foundProperty.FirstOrDefault().ToString();
            }

            // DestinationGroups
            TargetGroups destinationGroups = TargetGroups.NONE;
            foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "DestinationGroups");
            if (foundProperty != null)
            {
                // Follows the same case-insensitive parsing and failure rules as Type, but against
                // TargetGroups.
                destinationGroups = (TargetGroups)Enum.Parse(typeof(TargetGroups), foundProperty.FirstOrDefault().ToString(), true);
            }

            // SubscriptionType
            StreamTypes subscriptionType = StreamTypes.NONE;
            foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "SubscriptionType");
            if (foundProperty != null)
            {
                // SubscriptionType uses the same StreamTypes enum as Type but is read
                // independently, so the two may differ.
                subscriptionType = (StreamTypes)Enum.Parse(typeof(StreamTypes), foundProperty.FirstOrDefault().ToString(), true);
            }

            // IndexRX
            int indexRX = 0;
            foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "IndexRX");
            if (foundProperty != null)
            {
                // Follows the same parsing rules as IndexTX; a missing IndexRX stays 0.
                indexRX = Int32.Parse(foundProperty.FirstOrDefault().ToString());
            }

            // SetVideoRequest
            SetVideoRequest svr = null;
            foundProperty = jsonObj.Properties().FirstOrDefault(p => p.Name == "SetVideoRequest");
            if (foundProperty != null)
            {
                // Enumerates the property's children, which for a JProperty is just its one value
                // token.
                var propArray = foundProperty.Select(c => c);

                // A JSON null or an empty string value gives empty text here, so svr stays null
                // and the join is built without a video request. Any non-empty value, including
                // {}, goes on to the DisplayMode lookup.
                if (!string.IsNullOrEmpty(propArray.FirstOrDefault().ToString()))
                {
                    // The value must be an object with a DisplayMode string inside it; a missing
                    // DisplayMode gives null, which Enum.Parse rejects. The match ignores case, so
                    // "Wall" selects DisplayMode.wall.
                    DisplayMode displayMode = (DisplayMode)Enum.Parse(typeof(DisplayMode), foundProperty.Select(c => c.Value<string>("DisplayMode")).First(), true);

                    // The whole nested object text is deserialized again into the subclass
                    // matching its mode. That way the fields that exist only on that subclass are
                    // filled, which a read into the SetVideoRequest base type could not do. For
                    // example, {"DisplayMode":"wall",...} becomes a SetVideoWallRequest.
                    switch (displayMode)
                    {
                        case DisplayMode.fastswitch:
                            svr = JsonConvert.DeserializeObject<SetVideoFastswitchRequest>(foundProperty.FirstOrDefault().ToString());
                            break;
                        case DisplayMode.wall:
                            svr = JsonConvert.DeserializeObject<SetVideoWallRequest>(foundProperty.FirstOrDefault().ToString());
                            break;
                        case DisplayMode.genlock:
                            svr = JsonConvert.DeserializeObject<SetVideoGenlockRequest>(foundProperty.FirstOrDefault().ToString());
                            break;
                        case DisplayMode.genlock_scaling:
                            svr = JsonConvert.DeserializeObject<SetVideoGenlockScalingRequest>(foundProperty.FirstOrDefault().ToString());
                            break;
                        // Any DisplayMode member that parses but has no case above ends here, so
                        // adding a mode to the enum also needs a case in this switch.
                        default:
                            throw new Exception(string.Format("DisplayMode {0} is not handled", displayMode));
                    }
                }
            }

            // Every absent field reaches the constructor with its default: empty strings, NONE for
            // the enums, 0 for the indexes and null for the video request. The last argument is
            // always null here.
            dest = new JoinRequest(source, type, indexTX, destination, destinationGroups, subscriptionType, indexRX, svr, null);
        }

        /// <summary>
        /// ReferenceLoopHandling.Ignore makes the serializer skip a property that points back to an
        /// object already being written, instead of throwing. Formatting.None keeps the output on
        /// one line. The remaining overloads repeat this pattern with fresh settings per call.
        /// </summary>
        public void Serialize(DeviceOrDeviceGroupInformationRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Identical settings to the overload above; only the static parameter type differs, which
        /// decides which overload a caller reaches.
        /// </summary>
        public void Serialize(UpdateFirmwareRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(TestMemoryRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same compact, loop-ignoring output; enums are written as numbers because no
        /// StringEnumConverter is added.
        /// </summary>
        public void Serialize(FactoryResetRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(ModeHumanRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(QuitRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(RequireRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(VersionRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(EventsRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// The nested video request is written with the properties of its runtime subclass. This is
        /// the form that DeserializeJoinRequest reads back by looking at its DisplayMode.
        /// </summary>
        public void Serialize(JoinRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(IsSubscribedRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(LeaveRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(ListFirmwareRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same settings pattern as the other request overloads.
        /// </summary>
        public void Serialize(ListMulticastRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(ModeAsyncRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(ModeFilterRS232Request o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(ModeSplitHDMIAudioRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same settings pattern; nothing in this class depends on what the request does.
        /// </summary>
        public void Serialize(RebootRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(ResultCompletionRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(SendInfraredRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(SendRS232Request o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(SetEDIDRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(SetIPRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// SetPropertyRequest objects produced by DeserializeConfigurableProperties can be written
        /// out through this overload.
        /// </summary>
        public void Serialize(SetPropertyRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(SetVideoGenlockRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(SetVideoGenlockScalingRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Produces the same text as the matching SerializeForJoinRequest overload further down.
        /// </summary>
        public void Serialize(SetVideoFastswitchRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(SetVideoWallRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// This is the only overload that writes enum values as their names rather than numbers. It
        /// also sets no reference-loop handling, so a reference loop throws a
        /// JsonSerializationException here instead of being skipped. Output stays on one line,
        /// which is the default formatting.
        /// </summary>
        public void Serialize(SetMultiviewRequest o, out string dest)
        {
            var converters = new JsonConverter[] { new StringEnumConverter() };
            dest = JsonConvert.SerializeObject(o, converters);
        }

        public void Serialize(SwitchRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(StopRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        public void Serialize(StartRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// When the argument's static type matches one of the concrete overloads, C# prefers that
        /// non-generic overload; this generic one handles every other type, including objects
        /// passed as a base type or as object. Because the settings are the same, the only
        /// difference for a SetMultiviewRequest passed here is that its enums become numbers.
        /// </summary>
        public void Serialize<T>(T o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same settings pattern, used for display array creation requests.
        /// </summary>
        public void Serialize(CreateDisplayArrayRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same compact, loop-ignoring output as the other request overloads.
        /// </summary>
        public void Serialize(GetAllDisplayArraysRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// The output is identical to Serialize for the same type; the separate name only sets this
        /// call apart at the call site.
        /// </summary>
        public void SerializeForJoinRequest(SetVideoGenlockRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same as Serialize for SetVideoGenlockScalingRequest, byte for byte.
        /// </summary>
        public void SerializeForJoinRequest(SetVideoGenlockScalingRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same output as the Serialize overload for SetVideoFastswitchRequest.
        /// </summary>
        public void SerializeForJoinRequest(SetVideoFastswitchRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }

        /// <summary>
        /// Same output as the Serialize overload for SetVideoWallRequest; its DisplayMode is
        /// written as a number, which the case-insensitive Enum.Parse in DeserializeJoinRequest
        /// also accepts.
        /// </summary>
        public void SerializeForJoinRequest(SetVideoWallRequest o, out string dest)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            dest = JsonConvert.SerializeObject(o, Formatting.None, jsonSerializerSettings);
        }
    }
}
