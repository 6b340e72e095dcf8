namespace Echo.Messages.Enums
{
    /// <summary>
    /// Values 0 to 11 are device codes and follow the list above. Their order matters, so new
    /// entries go at the end.
    /// </summary>
    public enum Colorimetry
    {
        // 0 -> NO_DATA
        // 1 -> RGB
        // 2 -> BT601
        // 3 -> BT709
        // 4 -> xvYCC601
        // 5 -> xvYCC709
        // 6 -> sYCC601
        // 7 -> ADOBE_YCC601
        // 8 -> ADOBE_RGB
        // 9 -> BT2020_YCC_CONST
        // 10 -> BT2020_YCC
        // 11 -> BT2020_RGB
        /// <summary>
        /// No Data
        /// </summary>
        NO_DATA = 0,

        /// <summary>
        /// Ignore
        /// </summary>
        RGB = 1,

        /// <summary>
        /// From ITU_R BT6.01
        /// </summary>
        BT601 = 2,

        /// <summary>
        /// From ITU-R Rec. BT.709
        /// </summary>
        BT709 = 3,

        /// <summary>
        /// Values 4 to 11 carry no summaries. Their meaning comes from the member names and the
        /// code list at the top.
        /// </summary>
        XVYCC601 = 4,

        XVYCC709 = 5,

        SYCC601 = 6,

        ADOBE_YCC601 = 7,

        ADOBE_RG = 8,

        BT2020_YCC_CONST = 9,

        BT2020_YCC = 10,

        BT2020_RGB = 11
    }
}
