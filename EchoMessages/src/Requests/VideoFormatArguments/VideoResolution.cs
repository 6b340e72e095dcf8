namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class VideoResolution
    {
        /// <summary>
        /// size width
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// size height
        /// </summary>
        public int Height { get; set; }

        public override string ToString()
        {
            // Renders as "size W H", e.g. "size 1920 1080".
            return $"size {Width} {Height}";
        }
    }
}
