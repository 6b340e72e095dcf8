/*
 * Renders both polarities by enum name, for example "polarity POSITVE NEGATIVE". Both properties
 * default to POSITVE, the enum's zero value. VideoFormatArg appends this text when
 * VideoSyncPolarity is non-null.
 */
namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class VideoSyncPolarity
    {
        /// <summary>
        /// polarity Hsync_polarity
        /// </summary>
        public Polarity HorizontalPolarity { get; set; }
        /// <summary>
        /// polarity Vsync_polarity
        /// </summary>
        public Polarity VerticalPolarity { get; set; }

        public override string ToString()
        {
            return $"polarity {HorizontalPolarity} {VerticalPolarity}";
        }

        /// <summary>
        /// Member names appear verbatim in ToString output, so renaming one changes the rendered
        /// text.
        /// </summary>
        public enum Polarity
        {
            POSITVE,
            NEGATIVE
        }
    }
}
