using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text;

namespace Echo.Messages.Requests.VideoFormatArguments
{
    /// <summary>
    /// Optional video format settings; ToString joins only the settings that are set into one
    /// space-separated argument line.
    /// </summary>
    public class VideoFormatArg
    {
        /// <summary>
        /// native:   keep aspect ratio based on input video resolution. Devices which do not support cropping output will use source. Not available in wall or triwall mode.
        /// video: keep aspect ratio input video
        /// display: keep aspect ratio of display
        /// custom: The aspect ratio will be keep as the following viewport
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PictureAspect? AspectRation { get; set; }
        public int? Fps { get; set; }
        /// <summary>
        /// front_porch hsync_front_porch vsync_front_porch (Optional hsync_front_porch vsync_front_porch). (To full a dbmv pair)
        /// </summary>
        public VideoSyncFrontPorch FrontPorch { get; set; }
        /// <summary>
        /// HDMI VIC speficied for HDMI Version
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public HdmiVic? HdmiVic { get; set; }
        /// <summary>
        /// keep keep_horzional_width keep_vertical_height(Optional keep)
        /// </summary>
        public KeepRegionSize KeepRegionSize { get; set; }
        /// <summary>
        /// offset horizontal vertical (Optional offset)
        /// </summary>
        public ReadOffset ReadOffset { get; set; }
        /// <summary>
        /// Hsync_polarity Vsync_polarity (Optional Hsync_polarity Vsync_polarity. polarity 0 0 means positive, 1 1 means negative)
        /// </summary>
        public VideoSyncPolarity VideoSyncPolarity { get; set; }
        /// <summary>
        /// hsync_pulse_width vsync_pulse_width (Optional hsync_pulse_width vsync_pulse_width)
        /// </summary>
        public VideoSyncPulseWidth VideoSyncPulseWidth { get; set; }
        /// <summary>
        /// size width height (Optional width height)
        /// </summary>
        public VideoResolution VideoResolution { get; set; }
        /// <summary>
        /// total total_width total_height (Optional total_width total_height)
        /// </summary>
        public TotalSize TotalSize { get; set; }
        /// <summary>
        /// vic VIC speficied for DVI Version
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public VIC? Vic { get; set; }
        /// <summary>
        /// viewport hor_pos ver_pos view_width view_height(i.e: custom 192 108 1536 864 would make output 1536x864 and place at 192 108 per display) (Optional viewport x y width height)
        /// </summary>
        public ViewPort ViewPort { get; set; }

        public override string ToString()
        {
            // Each segment ends with a space, so a non-empty result has a trailing space and an
            // empty object gives "".
            StringBuilder stringBuilder = new StringBuilder();
            if (AspectRation.HasValue)
            {
                // A nullable enum formats as its member name here, not its number.
                stringBuilder.AppendFormat("aspect {0} ", AspectRation);
            }
            if (Fps.HasValue)
            {
                stringBuilder.AppendFormat("fps {0} ", Fps);
            }
            if (HdmiVic.HasValue)
            {
                stringBuilder.AppendFormat("hdmi_vic {0} ", HdmiVic);
            }
            if (Vic.HasValue)
            {
                stringBuilder.AppendFormat("vic {0} ", Vic);
            }
            // Sub-objects are appended in this fixed order, which differs from the property order;
            // the output order follows these checks.
            if (FrontPorch != null)
            {
                stringBuilder.AppendFormat("{0} ", FrontPorch.ToString());
            }
            if (KeepRegionSize != null)
            {
                stringBuilder.AppendFormat("{0} ", KeepRegionSize.ToString());
            }
            if (ReadOffset != null)
            {
                stringBuilder.AppendFormat("{0} ", ReadOffset.ToString());
            }
            if (VideoSyncPolarity != null)
            {
                stringBuilder.AppendFormat("{0} ", VideoSyncPolarity.ToString());
            }
            if (VideoSyncPulseWidth != null)
            {
                stringBuilder.AppendFormat("{0} ", VideoSyncPulseWidth.ToString());
            }
            if (VideoResolution != null)
            {
                stringBuilder.AppendFormat("{0} ", VideoResolution.ToString());
            }
            if (TotalSize != null)
            {
                stringBuilder.AppendFormat("{0} ", TotalSize.ToString());
            }
            if (ViewPort != null)
            {
                stringBuilder.AppendFormat("{0} ", ViewPort.ToString());
            }
            // No separator is added between segments beyond each one's trailing space, so keep the
            // space if a segment is added.
            return stringBuilder.ToString();
        }
    }
}
