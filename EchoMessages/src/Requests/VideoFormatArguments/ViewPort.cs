namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class ViewPort
    {
        /// <summary>
        /// viewport hor_pos
        /// </summary>
        public int Horizontal { get; set; }
        /// <summary>
        /// viewport ver_pos
        /// </summary>
        public int Vertical { get; set; }
        /// <summary>
        /// viewport view_width
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// viewport view_height
        /// </summary>
        public int Height { get; set; }

        public override string ToString()
        {
            // Emits position then size, e.g. "viewport 192 108 1536 864".
            return $"viewport {Horizontal} {Vertical} {Width} {Height}"; ;
        }
    }
}
