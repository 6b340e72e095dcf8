namespace Echo.Messages.Enums
{
    /// <summary>
    /// Picture aspect codes 0 to 4 from the video info frame.
    /// </summary>
    public enum PictureAspect
    {
        /// <summary>
        /// No Data
        /// </summary>
        ASPECT_NO_DATA = 0,

        /// <summary>
        /// 4:3
        /// </summary>
        ASPECT_4_3 = 1,

        /// <summary>
        /// 16:9
        /// </summary>
        ASPECT_16_9 = 2,

        /// <summary>
        /// 256:135
        /// </summary>
        ASPECT_256_135 = 3,

        /// <summary>
        /// 64:27
        /// </summary>
        ASPECT_64_27 = 4

    }
}
