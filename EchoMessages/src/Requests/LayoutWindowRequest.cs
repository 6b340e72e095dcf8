/*
 * Describes one window of a named layout, chosen by Index. Every other value is nullable:
 * position, size, offset, surface index and the black and delete flags. Each of them can therefore
 * be left null on its own while the rest are set.
 */
using System;

namespace Echo.Messages.Requests
{
    public class LayoutWindowRequest
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public int? HorizontalPosition { get; set; }
        public int? VerticalPosition { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
        public int? HorizontalOffset { get; set; }
        public int? VerticalOffset { get; set; }
        public bool? IsBlack { get; set; }
        public int? SurfaceIndex { get; set; }
        public bool? Delete { get; set; }

        /// <summary>
        /// In the parameter order the surface index comes before the two optional flags, and both
        /// flags default to null, so callers may leave them out.
        /// </summary>
        public LayoutWindowRequest (string name, int index, int? horiz_position, int? vert_position, int? width, int? height, int? horiz_offset, int? vert_offset, int? surfaceIndex, bool? black = null, bool? delete = null)
        {
            this.Name = name;
            this.Index = index;
            this.HorizontalOffset = horiz_offset;
            this.HorizontalPosition = horiz_position;
            this.VerticalOffset = vert_offset;
            this.VerticalPosition = vert_position;
            this.Width = width;
            this.Height = height;
            this.IsBlack = black;
            this.Delete = delete;
            this.SurfaceIndex = surfaceIndex;
        }
    }
}
