/*
 * Renders its two values as "offset H V", so 16 and 8 give "offset 16 8"; VideoFormatArg appends
 * this when ReadOffset is set.
 */
namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class ReadOffset
    {
        /// <summary>
        /// offset horizonal
        /// </summary>
        public int HorizontalOffset { get; set; }
        /// <summary>
        /// offset vertical
        /// </summary>
        public int VerticalOffset { get; set; }

        public override string ToString()
        {
            return $"offset {HorizontalOffset} {VerticalOffset}";
        }
    }
}
