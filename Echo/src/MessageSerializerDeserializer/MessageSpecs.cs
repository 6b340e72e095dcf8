namespace Echo.MessageSerializerDeserializer
{
    /// <summary>
    /// Field sizes, in bytes, of the USB extender frames.
    /// </summary>
    public static class MessageSpecs
    {
        public const int MacAddress = 6;
        public const int IpAddress = 4;
    }

    /// <summary>
    /// Sizes, in bytes, of the numbers carried in the USB extender frames.
    /// </summary>
    public static class NetworkSpecs
    {
        public const int BytesInInt16 = 2;
    }
}
