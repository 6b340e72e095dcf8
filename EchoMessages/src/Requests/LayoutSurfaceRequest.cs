/*
 * Describes one surface of a named layout, chosen by Index, with its horizontal and vertical
 * position, width, height and a Delete flag. Unlike the window request, every field is a
 * non-nullable value, so none of them can be left unset.
 */
using System;

namespace Echo.Messages.Requests
{
    public class LayoutSurfaceRequest
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public int HorizontalPosition { get; set; }
        public int VerticalPosition { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Delete { get; set; }


        public LayoutSurfaceRequest(string name, int index, int horiz_position, int vert_position, int width, int height, bool delete)
        {
            this.Name = name;
            this.Index = index;
            this.HorizontalPosition = horiz_position;
            this.VerticalPosition = vert_position;
            this.Width = width;
            this.Height = height;
            this.Delete = delete;
        }

    }
}
