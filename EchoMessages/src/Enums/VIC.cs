namespace Echo.Messages.Enums
{
    /// <summary>
    /// Values are CEA-861 Video Identification Codes, so they are sparse and must keep their exact
    /// numbers.
    /// </summary>
    public enum VIC
    {
        /// <summary>
        /// 60 Hz - 640 x 480 - 4:3
        /// </summary>
        _640x480_60Hz_4_3 = 1,

        /// <summary>
        /// 59.94 Hz - 720 x 480 - 4:3
        /// </summary>
        _720x480_59_94Hz_4_3 = 2,

        /// <summary>
        /// 59.94 Hz - 720 x 480 - 16:9
        /// </summary>
        _720x480_59_94Hz_16_9 = 3,

        /// <summary>
        /// 59.94 Hz - 1280 x 720
        /// </summary>
        _1280x720_59_94Hz = 4,

        /// <summary>
        /// 59.94 Hz - 1920 x 1080
        /// </summary>
        _1920x1080_59_94Hz = 16,

        /// <summary>
        /// 50 Hz - 720 x 576 - 4:3
        /// </summary>
        _720x576_50Hz_4_3 = 17,

        /// <summary>
        /// 50 Hz - 720 x 576 - 16:9
        /// </summary>
        _720x576_50Hz_16_9 = 18,

        /// <summary>
        /// 50 Hz - 1280 x 720
        /// </summary>
        _1280x720_50Hz = 19,

        /// <summary>
        /// 50 Hz - 1920 x 1080
        /// </summary>
        _1920x1080_50Hz = 31,

        /// <summary>
        /// 24 Hz - 1920 x 1080
        /// </summary>
        _1920x1080_24Hz = 32,

        /// <summary>
        /// 25 Hz - 1920 x 1080
        /// </summary>
        _1920x1080_25Hz = 33,

        /// <summary>
        /// 30 Hz - 1920 x 1080
        /// </summary>
        _1920x1080_30Hz = 34,

        /// <summary>
        /// 24 Hz - 1280 x 720
        /// </summary>
        _1280x720_24Hz = 60,

        /// <summary>
        /// 25 Hz - 1280 x 720
        /// </summary>
        _1280x720_25Hz = 61,

        /// <summary>
        /// 30 Hz - 1280 x 720
        /// </summary>
        _1280x720_30Hz = 62,

        /// <summary>
        /// 23.98/24 Hz - 3840 x 2160
        /// </summary>
        _3840x2160_24Hz = 93,

        /// <summary>
        /// 25 Hz - 3840 x 2160
        /// </summary>
        _3840x2160_25Hz = 94,

        /// <summary>
        /// 29.97/30 Hz - 3840 x 2160
        /// </summary>
        _3840x2160_30Hz = 95,

        /// <summary>
        /// 50 Hz - 3840 x 2160
        /// </summary>
        _3840x2160_50Hz = 96,

        /// <summary>
        /// 59.94/60 Hz - 3840 x 2160
        /// </summary>
        _3840x2160_60Hz = 97,

        /// <summary>
        /// 23.98/24 Hz SMPTE - 4096 * 2160
        /// </summary>
        _4096x2160_24Hz = 98,

        /// <summary>
        /// 25 Hz SMPTE - 4096 * 2160
        /// </summary>
        _4096x2160_25Hz = 99,

        /// <summary>
        /// 29.97/30 Hz SMPTE - 4096 * 2160
        /// </summary>
        _4096x2160_30Hz = 100,

        /// <summary>
        /// 50 Hz SMPTE - 4096 * 2160
        /// </summary>
        _4096x2160_50Hz = 101,

        /// <summary>
        /// 59.94/60 Hz SMPTE - 4096 * 2160
        /// </summary>
        _4096x2160_60Hz = 102,

        /// <summary>
        /// No video format (CEA-861 code 0), returned by VICHelper.FromVIC for unmatched parameters.
        /// </summary>
        _unknown = 0,

    }
}
