/*
 * Describes a video format by bit depth, color space, frame rate, height, width and scan mode; the
 * three enum properties are read and written by member name through StringEnumConverter.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class VideoFormat
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public BitPerPixel BitsPerPixel { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public ColorSpace ColorSpace { get; set; }
        public int FramesPerSecond { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public ScanMode ScanMode { get; set; }

        /// <summary>
        /// The parameters run bits per pixel, color space, frame rate, height, scan mode and then
        /// width, unlike the property order, so positional callers must put width last and scan
        /// mode before it.
        /// </summary>
        public VideoFormat(BitPerPixel bits_per_pixel, ColorSpace color_space, int frames_per_second,
            int height, ScanMode scan_mode, int width)
        {
            BitsPerPixel = bits_per_pixel;
            ColorSpace = color_space;
            FramesPerSecond = frames_per_second;
            Height = height;
            Width = width;
            ScanMode = scan_mode;
        }
    }
}
