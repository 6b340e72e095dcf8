/*
 * Describes one indexed window by position, size, horizontal and vertical offsets, the kind of
 * content it shows and an integer target surface. Everything is set in one constructor call with
 * no range checks, and the properties stay publicly settable.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class WindowDescription
    {
        public int Index { get; set; }
        public int HorizontalPosition { get; set; }
        public int VerticalPosition { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int HorizontalOffset { get; set; }
        public int VerticalOffset { get; set; }
        /// <summary>
        /// Content is read and written in JSON by its WindowContent member name through
        /// StringEnumConverter.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public WindowContent Content { get; set; }
        public int TargetSurface { get; set; }

        /// <summary>
        /// The first five arguments match SurfaceDescription's order (index, horizontal and
        /// vertical position, width, height), followed by the two offsets, content and target
        /// surface.
        /// </summary>
        public WindowDescription(int index, int horizontal_position, int vertical_position, int width,
            int height, int horizontal_offset, int vertical_offset, WindowContent content, int target_surface)
        {
            Index = index;
            HorizontalPosition = horizontal_position;
            VerticalPosition = vertical_position;
            Width = width;
            Height = height;
            HorizontalOffset = horizontal_offset;
            VerticalOffset = vertical_offset;
            Content = content;
            TargetSurface = target_surface;
        }
    }
}
