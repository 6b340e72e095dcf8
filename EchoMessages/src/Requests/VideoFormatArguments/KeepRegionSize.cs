namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class KeepRegionSize
    {
        /// <summary>
        /// keep width
        /// </summary>
        public int KeepWidth { get; set; }
        /// <summary>
        /// keep height
        /// </summary>
        public int KeepHeight { get; set; }

        public override string ToString()
        {
            // Renders as a device argument, e.g. KeepWidth 1920 and KeepHeight 1080 give "keep
            // 1920 1080".
            return $"keep {KeepWidth} {KeepHeight}";
        }
    }
}
