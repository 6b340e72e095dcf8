namespace Echo.Messages.Enums
{
    /// <summary>
    /// The summary for each member lists the parameters that the mode takes.
    /// </summary>
    public enum OutputMode
    {
        /// <summary>
        /// OUTPUT_ID, STRETCH
        /// </summary>
        FASTSWITCH = 0,

        /// <summary>
        /// OUTPUT_ID, STRETCH
        /// </summary>
        WALL = 1,

        /// <summary>
        /// OUTPUT_ID, WINDOW_ID, X, Y, WIDTH, HEIGHT
        /// </summary>
        MULTIVIEW = 2,

        /// <summary>
        /// OUTPUT_ID
        /// </summary>
        GENLOCK = 3,

        /// <summary>
        /// OUTPUT_ID, X, Y, WIDTH, HEIGHT
        /// </summary>
        GENLOCK_SCALING = 4,

        MultiViewFastSwitching = 5,

        WallFastSwitching = 6

    }
}
