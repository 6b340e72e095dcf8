namespace Echo.Messages.Enums
{
    /// <summary>
    /// How much of each level a device query returns; only the attributes are asked for.
    /// </summary>
    public enum InformationDetail
    {
        Attributes
    }
}
