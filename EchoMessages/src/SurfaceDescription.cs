/*
 * Describes one indexed rectangle by horizontal and vertical position plus width and height, all
 * integers stored without checks; WindowDescription starts with the same five fields.
 */
using System;

namespace Echo.Messages
{
    public class SurfaceDescription
    {
        public int Index { get; set; }
        public int HorizontalPosition { get; set; }
        public int VerticalPosition { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public SurfaceDescription(int index, int horizontal_position, int vertical_position, int width, int height)
        {
            Index = index;
            HorizontalPosition = horizontal_position;
            VerticalPosition = vertical_position;
            Width = width;
            Height = height;
        }
    }
}
