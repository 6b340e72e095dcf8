namespace Echo.Messages.Enums
{
    /// <summary>
    /// How deep a device query goes; only the top level is asked for.
    /// </summary>
    public enum InformationDepth
    {
        Top
    }
}
