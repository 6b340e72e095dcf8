/*
 * Holds detailed timing and signal metadata for a video format: pixel clock and total frame size,
 * horizontal and vertical sync geometry and polarity, identification codes with presence flags,
 * and six descriptive enums. Everything is set in one constructor call, and the properties stay
 * publicly settable afterward.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class VideoFormatDetails
    {
        public int PixelClock { get; set; }
        public int TotalWidth { get; set; }
        public int TotalHeight { get; set; }

        /// <summary>
        /// Each sync direction is described by the same three values, a width, a front-porch value
        /// and a negative-polarity flag, and the vertical group below mirrors this one field for
        /// field.
        /// </summary>
        public int HSyncWidth { get; set; }
        public int HSyncFrontProch { get; set; }
        public bool HSyncNegative { get; set; }

        public int VSyncWidth { get; set; }
        public int VSyncFrontProch { get; set; }
        public bool VSyncNegative { get; set; }

        /// <summary>
        /// HdmiVIC and ActiveFormat each have a Has flag, so readers should check HasHdmiVIC or
        /// HasActiveFormat before relying on the paired integer, which is stored even when its flag
        /// is false.
        /// </summary>
        public int VIC { get; set; }
        public bool HasHdmiVIC { get; set; }
        public int HdmiVIC { get; set; }

        /// <summary>
        /// PictureAspect and the five enum properties after ActiveFormat all use
        /// StringEnumConverter, so every enum here appears in JSON as its member name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PictureAspect PictureAspect { get; set; }

        public bool HasActiveFormat { get; set; }
        public int ActiveFormat { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ITContentType ITContentType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ScanInformation ScanInformation { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public Colorimetry Colorimetry { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public RGBRange RgbRange { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public YCCRange YccRange { get; set; }

        /// <summary>
        /// The constructor takes twenty arguments in property order and assigns each one directly,
        /// with no checks, so callers passing them by position must follow that order exactly,
        /// especially among the many adjacent int and bool parameters.
        /// </summary>
        public VideoFormatDetails(int pixel_clock, int total_width, int total_height, int hsync_width,
            int hsync_front_porch, bool hsync_negative, int vsync_width, int vsync_front_porch,
            bool vsync_negative, int vic, bool has_hdmi_vic, int hdmi_vic, PictureAspect picture_aspect,
            bool has_active_format, int active_format, ITContentType it_content_type,
            ScanInformation scan_information, Colorimetry colorimetry, RGBRange rgb_range, YCCRange ycc_range)
        {
            PixelClock = pixel_clock;
            TotalWidth = total_width;
            TotalHeight = total_height;
            HSyncWidth = hsync_width;
            HSyncFrontProch = hsync_front_porch;
            HSyncNegative = hsync_negative;
            VSyncWidth = vsync_width;
            VSyncFrontProch = vsync_front_porch;
            VSyncNegative = vsync_negative;
            VIC = vic;
            HasHdmiVIC = has_hdmi_vic;
            HdmiVIC = hdmi_vic;
            PictureAspect = picture_aspect;
            HasActiveFormat = has_active_format;
            ActiveFormat = active_format;
            ITContentType = it_content_type;
            ScanInformation = scan_information;
            Colorimetry = colorimetry;
            RgbRange = rgb_range;
            YccRange = ycc_range;
        }
    }
}
