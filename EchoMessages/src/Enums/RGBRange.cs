using System;

namespace Echo.Messages.Enums
{
    /// <summary>
    /// DEFAULT is 0 and behaves as limited range, 16 to 235, so it differs from FULL, 0 to 255.
    /// </summary>
    public enum RGBRange
    {
        // 0 -> DEFAULT (LIMITED - 16-235)
        // 1 -> LIMITED (16-235)
        // 2 -> FULL (0-255)
        /// <summary>
        /// Limited Range
        /// </summary>
        DEFAULT = 0,

        /// <summary>
        /// Limited Range
        /// </summary>
        LIMITED = 1,

        /// <summary>
        /// Full range
        /// </summary>
        FULL = 2,

    }
}
