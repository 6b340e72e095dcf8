namespace Echo.MessageSerializerDeserializer
{
    using System.Collections.Generic;
    using Echo.Messages;
    using Echo.Messages.Requests;
    using Echo.Messages.Responses;

    /// <summary>
    /// Defines an interface for moving our <see cref="EchoMessage"/> (the base message type for this 
    /// solution) between its Raw JSON and Richly Typed (builtin .NET types) representations.
    /// </summary>
    public interface IMessageSerializerDeserializer
    {
        /// <summary>
        /// Deserialize to the supplied, typed object from raw Json.
        /// </summary>
        /// <param name="json">Raw Json source.</param>
        /// <param name="dest">Typed, builtin .NET desination.</param>
        /// <typeparam name="T">Type of the destination object.</typeparam>
        void Deserialize<T>(string json, out T dest);

        /// <summary>
        /// Deserializes a join request.
        /// </summary>
        /// <param name="json">The json object to use as source.</param>
        /// <param name="dest">The message to use as dest.</param>
        void DeserializeJoinRequest(string json, out JoinRequest dest);

        /// <summary>
        /// Deserialize our list of configurable properties from <paramref name="o"/> into a strongly typed <see cref="List{SetPropertyRequest}"/>.
        /// <paramref name="o"/> is assumed to have a property key which is an array, and each element of that array is again assumed to be a 
        /// JSON object containing keys <code>{name, type, value}</code>.
        /// </summary>
        /// <param name="o">The message object with a JSON array of configurable properties.</param>
        List<SetPropertyRequest> DeserializeConfigurableProperties(DeviceOrDeviceGroupInformationResponse o);

        /// <summary>
        /// Deserialize our list of configurable properties from <paramref name="device"/> into a strongly typed <see cref="List{SetPropertyRequest}"/>.
        /// </summary>
        /// <param name="device">The <see cref="DeviceObject"/> with a list of configurable properties.</param>
        List<SetPropertyRequest> DeserializeConfigurableProperties(DeviceObject device);

        /// <summary>
        /// Serializes the supplied, typed object into raw Json.
        /// </summary>
        /// <param name="obj">Typed, builtin .NET source.</param>
        /// <param name="dest">Raw Json destination.</param>
        /// <typeparam name="T">Type of the source object.</typeparam>
        void Serialize<T>(T obj, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(DeviceOrDeviceGroupInformationRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(UpdateFirmwareRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(TestMemoryRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(ModeHumanRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(QuitRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(RequireRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(VersionRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(EventsRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(IsSubscribedRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(JoinRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(LeaveRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(ListFirmwareRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(ListMulticastRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(ModeAsyncRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(ModeFilterRS232Request o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(ModeSplitHDMIAudioRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(RebootRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(ResultCompletionRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SendInfraredRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SendRS232Request o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SetEDIDRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SetIPRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SetPropertyRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SetVideoGenlockRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SetVideoGenlockScalingRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SetVideoFastswitchRequest o, out string dest);
        
        /// <summary>
        /// Serializes the supplied, typed object into raw Json. Does NOT include the <code>rotation</code> field.
        /// </summary>
        void Serialize(SetVideoWallRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SetMultiviewRequest o, out string dest);
        
        /// <summary>
        /// Serializes the supplied, typed object into raw Json. This differs from <see cref="Serialize(SetVideoGenlockRequest, out string)"/> in
        /// two ways. First, there is no <code>done</code> field, and second, the <code>set-video-genlock</code> key has an underscore and
        /// not a dash.
        /// </summary>
        /// <param name="o">The typed, built-in .NET object to use as source.</param>
        /// <param name="dest">The raw JSON object to use as destination.</param>
        void SerializeForJoinRequest(SetVideoGenlockRequest o, out string dest);
        
        /// <summary>
        /// Serializes the supplied, typed object into raw Json. This differs from <see cref="Serialize(SetVideoGenlockScalingRequest, out string)"/> in
        /// two ways. First, there is no <code>done</code> field, and second, the <code>set-video-genlock-scaling</code> key has an underscore and
        /// not a dash.
        /// </summary>
        /// <param name="o">The typed, built-in .NET object to use as source.</param>
        /// <param name="dest">The raw JSON object to use as destination.</param>
        void SerializeForJoinRequest(SetVideoGenlockScalingRequest o, out string dest);
        
        /// <summary>
        /// Serializes the supplied, typed object into raw Json. This differs from <see cref="Serialize(SetVideoFastswitchRequest, out string)"/> in
        /// two ways. First, there is no <code>done</code> field, and second, the <code>set-video-fastswitch</code> key has an underscore and
        /// not a dash.
        /// </summary>
        /// <param name="o">The typed, built-in .NET object to use as source.</param>
        /// <param name="dest">The raw JSON object to use as destination.</param>
        void SerializeForJoinRequest(SetVideoFastswitchRequest o, out string dest);
        
        /// <summary>
        /// Serializes the supplied, typed object into raw Json. This differs from <see cref="Serialize(SetVideoWallRequest, out string)"/> in
        /// two ways. First, there is no <code>done</code> field, and second, the <code>set-video-wall</code> key has an underscore and
        /// not a dash.
        /// </summary>
        /// <param name="o">The typed, built-in .NET object to use as source.</param>
        /// <param name="dest">The raw JSON object to use as destination.</param>
        void SerializeForJoinRequest(SetVideoWallRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(SwitchRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(StopRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(StartRequest o, out string dest);
        
        /// <summary>Serializes the supplied, typed object into raw Json.</summary>
        void Serialize(FactoryResetRequest o, out string dest);
    }
}
