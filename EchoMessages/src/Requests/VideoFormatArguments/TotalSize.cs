namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class TotalSize
    {
        /// <summary>
        /// total width
        /// </summary>
        public int TotalWidth { get; set; }
        /// <summary>
        /// total height
        /// </summary>
        public int TotalHeight { get; set; }

        public override string ToString()
        {
            // Renders as "total W H", e.g. "total 2200 1125".
            return $"total {TotalWidth} {TotalHeight}";
        }
    }
}
