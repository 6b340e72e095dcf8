/*
 * Configures a frame buffer node's display mode, output size, offsets and frame rate. DisplayMode
 * serializes as its enum name through StringEnumConverter, and the rest serialize as plain
 * integers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class FrameBufferNodeConfig
	{
		/// <summary>
		/// Arguments are stored as passed with no range checks, so a zero or negative size or rate
		/// reaches the properties unchanged.
		/// </summary>
		public FrameBufferNodeConfig(DisplayMode display_mode, int width, int height, int horiz_offset, int vert_offset, int frames_per_second)
		{
			DisplayMode = display_mode;
			Width = width;
			Height = height;
			HorizontalOffset = horiz_offset;
			VerticalOffset = vert_offset;
			FramesPerSecond = frames_per_second;
		}

		[JsonConverter(typeof(StringEnumConverter))]
		public DisplayMode DisplayMode { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		public int HorizontalOffset { get; set; }

		public int VerticalOffset { get; set; }

		public int FramesPerSecond { get; set; }
	}
}
