namespace Echo.Messages
{
    /// <summary>
    /// Protocol version byte sent in the extender frame header beside the command code.
    /// </summary>
    public enum CommandVersions : byte
    {
        Version0 = 0x00,
        Version3 = 0x03
    }
}
