namespace Echo.Utilities
{
    /// <summary>
    /// Types of Servers that wish to register with the IxtaRio
    /// application.
    /// </summary>
    public enum ServerType
    {
        /// <summary>
        /// Our IxtaRio API Server.
        /// </summary>
        IxtaRioAPIServer,

        /// <summary>
        /// Our IxtaRio Translator Server.
        /// </summary>
        IxtaRioTranslatorServer,

        /// <summary>
        /// Our Configuration Server.
        /// </summary>
        ConfigurationServer,

        /// <summary>
        /// Our Logging Server.
        /// </summary>
        LoggingServer,

        /// <summary>
        /// Our License Server.
        /// </summary>
        LicenseServer,

        /// <summary>
        /// Our OLED Server.
        /// </summary>
        OLEDServer,

        /// <summary>
        /// Our Rabbit Server.
        /// </summary>
        RabbitServer,

        /// <summary>
        /// Our Tags Server.
        /// </summary>
        TagsServer,

        /// <summary>
        /// Our JSON Exposition Server.
        /// </summary>
        JsonApiServer,

        /// <summary>
        /// Our XY Switch Server.
        /// </summary>
        XYSwitchServer
    }
}
