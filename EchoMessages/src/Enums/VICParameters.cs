/*
 * Describes a video format as width, height, frame rate and aspect ratio, and converts between
 * that description, the VIC and HdmiVic code enums, and factory EDID file names of the form
 * width_height_framerate.edid. FromVICParameters matches exact values against a fixed list, while
 * FromVIC and FromHDMIVIC go the other way and give an all-zero set for unknown codes.
 * ToFactoryEDIDFileName builds the file name and FromFileFactoryFileName parses it back, reading
 * the frame rate only as an integer.
 */
using System;
using System.Linq;

namespace Echo.Messages.Enums
{
    /// <summary>
    /// Plain mutable holder with no Equals override, so two instances with equal fields still
    /// compare unequal.
    /// </summary>
    public class VICParameters
    {
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// A double so fractional rates such as 59.94 fit; the lookups below compare it by exact
        /// equality.
        /// </summary>
        public double FrameRate { get; set; }
        /// <summary>
        /// Stored as a quotient such as 4/3 or 16/9, not derived from the pixel size: 720x480
        /// carries 4/3 or 16/9 though 720/480 is 1.5.
        /// </summary>
        public double AspectRatio { get; set; }
        /// <summary>
        /// For 1920, 1080, 60 this gives 1920_1080_60.edid; a fractional rate keeps its decimal
        /// separator, formatted with the current culture.
        /// </summary>
        public string ToFactoryEDIDFileName => string.Format("{0}_{1}_{2}.edid", Width, Height, FrameRate);

        /// <summary>
        /// No validation; zero or negative values are stored as given.
        /// </summary>
        public VICParameters(int width, int height, double frameRate, double aspectRatio)
        {
            Width = width;
            Height = height;
            FrameRate = frameRate;
            AspectRatio = aspectRatio;
        }
    }

    /// <summary>
    /// Stateless static conversions between VICParameters and the VIC and HdmiVic enums.
    /// </summary>
    public class VICHelper
    {
        /// <summary>
        /// Based on the VIC parameters, return the corresponding VIC. If none exists, then returns VIC._unknown.
        /// </summary>
        public static VIC FromVICParameters(VICParameters vicParams)
        {
            // vicParams must not be null. Each branch needs exact equality on all four values, and
            // the first match wins. 1920/1080 and 16/9 round to the same double, so a ratio built
            // from the pixel size can match here, but 720/480 is 1.5 and matches neither 4/3 nor
            // 16/9. Rates 59, 59.94 and 60 all give the 59.94 Hz codes for 720x480, 1280x720 and
            // 1920x1080, while 640x480 and the 2160-line formats accept only their exact rate.
            // 4096x2160 accepts aspect 1 or 16/9.
            if (vicParams.Width == 640 && vicParams.Height == 480 && vicParams.FrameRate == 60 && vicParams.AspectRatio == (double)4 / 3)
                return VIC._640x480_60Hz_4_3;
            else if (vicParams.Width == 720 && vicParams.Height == 480 && (vicParams.FrameRate == 59.94 || vicParams.FrameRate == 59 || vicParams.FrameRate == 60) && vicParams.AspectRatio == (double)4 / 3)
                return VIC._720x480_59_94Hz_4_3;
            else if (vicParams.Width == 720 && vicParams.Height == 480 && (vicParams.FrameRate == 59.94 || vicParams.FrameRate == 59 || vicParams.FrameRate == 60) && vicParams.AspectRatio == (double)16 / 9)
                return VIC._720x480_59_94Hz_16_9;
            else if (vicParams.Width == 720 && vicParams.Height == 576 && vicParams.FrameRate == 50 && vicParams.AspectRatio == (double)4 / 3)
                return VIC._720x576_50Hz_4_3;
            else if (vicParams.Width == 720 && vicParams.Height == 576 && vicParams.FrameRate == 50 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._720x576_50Hz_16_9;
            else if (vicParams.Width == 1280 && vicParams.Height == 720 && (vicParams.FrameRate == 59.94 || vicParams.FrameRate == 59 || vicParams.FrameRate == 60) && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1280x720_59_94Hz;
            else if (vicParams.Width == 1280 && vicParams.Height == 720 && vicParams.FrameRate == 50 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1280x720_50Hz;
            else if (vicParams.Width == 1280 && vicParams.Height == 720 && vicParams.FrameRate == 24 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1280x720_24Hz;
            else if (vicParams.Width == 1280 && vicParams.Height == 720 && vicParams.FrameRate == 25 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1280x720_25Hz;
            else if (vicParams.Width == 1280 && vicParams.Height == 720 && vicParams.FrameRate == 30 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1280x720_30Hz;
            else if (vicParams.Width == 1920 && vicParams.Height == 1080 && vicParams.FrameRate == 50 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1920x1080_50Hz;
            else if (vicParams.Width == 1920 && vicParams.Height == 1080 && (vicParams.FrameRate == 59.94 || vicParams.FrameRate == 59 || vicParams.FrameRate == 60) && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1920x1080_59_94Hz;
            else if (vicParams.Width == 1920 && vicParams.Height == 1080 && vicParams.FrameRate == 24 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1920x1080_24Hz;
            else if (vicParams.Width == 1920 && vicParams.Height == 1080 && vicParams.FrameRate == 25 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1920x1080_25Hz;
            else if (vicParams.Width == 1920 && vicParams.Height == 1080 && vicParams.FrameRate == 30 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._1920x1080_30Hz;
            else if (vicParams.Width == 3840 && vicParams.Height == 2160 && vicParams.FrameRate == 24 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._3840x2160_24Hz;
            else if (vicParams.Width == 3840 && vicParams.Height == 2160 && vicParams.FrameRate == 25 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._3840x2160_25Hz;
            else if (vicParams.Width == 3840 && vicParams.Height == 2160 && vicParams.FrameRate == 30 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._3840x2160_30Hz;
            else if (vicParams.Width == 3840 && vicParams.Height == 2160 && vicParams.FrameRate == 50 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._3840x2160_50Hz;
            else if (vicParams.Width == 3840 && vicParams.Height == 2160 && vicParams.FrameRate == 60 && vicParams.AspectRatio == (double)16 / 9)
                return VIC._3840x2160_60Hz;
            else if (vicParams.Width == 4096 && vicParams.Height == 2160 && vicParams.FrameRate == 24 && (vicParams.AspectRatio == (double)1 || vicParams.AspectRatio == (double)16 / 9))
                return VIC._4096x2160_24Hz;
            else if (vicParams.Width == 4096 && vicParams.Height == 2160 && vicParams.FrameRate == 25 && (vicParams.AspectRatio == (double)1 || vicParams.AspectRatio == (double)16 / 9))
                return VIC._4096x2160_25Hz;
            else if (vicParams.Width == 4096 && vicParams.Height == 2160 && vicParams.FrameRate == 30 && (vicParams.AspectRatio == (double)1 || vicParams.AspectRatio == (double)16 / 9))
                return VIC._4096x2160_30Hz;
            else if (vicParams.Width == 4096 && vicParams.Height == 2160 && vicParams.FrameRate == 50 && (vicParams.AspectRatio == (double)1 || vicParams.AspectRatio == (double)16 / 9))
                return VIC._4096x2160_50Hz;
            else if (vicParams.Width == 4096 && vicParams.Height == 2160 && vicParams.FrameRate == 60 && (vicParams.AspectRatio == (double)1 || vicParams.AspectRatio == (double)16 / 9))
                return VIC._4096x2160_60Hz;

            // The all-zero set that FromVIC and FromHDMIVIC return for unknown codes lands here,
            // so unknown stays unknown through a round trip.
            return VIC._unknown;
        }

        /// <summary>
        /// Given an HDMI VIC, return the corresponding VIC parameters. If the HDMI VIC is unknown, returns
        /// a VIC parameters with width, height, frame rate and aspect ratio at zero.
        /// </summary>
        public static VICParameters FromHDMIVIC(HdmiVic hdmiVic)
        {
            // Only four HdmiVic members map to parameters; every other value falls to the all-zero
            // result.
            switch (hdmiVic)
            {
                case HdmiVic._3840x2160_24Hz:
                    return new VICParameters(3840, 2160, 24.0, (double)16 / 9);
                case HdmiVic._3840x2160_25Hz:
                    return new VICParameters(3840, 2160, 25.0, (double)16 / 9);
                case HdmiVic._3840x2160_30Hz:
                    return new VICParameters(3840, 2160, 30.0, (double)16 / 9);
                case HdmiVic._4096x2160_24Hz:
                    // Aspect 1 matches FromVIC's 4096x2160 entries and is one of the two ratios
                    // FromVICParameters accepts for that size.
                    return new VICParameters(4096, 2160, 24.0, (double)1);
            }

            // Zero-filled rather than null, so a caller detects an unknown code by a zero Width or
            // Height.
            return new VICParameters(0, 0, 0, 0);
        }

        /// <summary>
        /// Given a VIC, return the corresponding VIC parameters. If the VIC is unknown, returns 
        /// a VIC parameters with width, height, frame rate and aspect ratio at zero.
        /// </summary>
        public static VICParameters FromVIC(VIC vic)
        {
            // Inverse of FromVICParameters: each code listed here returns parameters that
            // FromVICParameters maps back to the same code, since 59.94 is among its accepted
            // rates.
            switch (vic)
            {
                case VIC._640x480_60Hz_4_3:
                    return new VICParameters(640, 480, 60.0, (double)4 / 3);
                case VIC._720x480_59_94Hz_4_3:
                    return new VICParameters(720, 480, 59.94, (double)4 / 3);
                case VIC._720x480_59_94Hz_16_9:
                    return new VICParameters(720, 480, 59.94, (double)16 / 9);
                case VIC._1280x720_59_94Hz:
                    return new VICParameters(1280, 720, 59.94, (double)16 / 9);
                case VIC._1920x1080_59_94Hz:
                    return new VICParameters(1920, 1080, 59.94, (double)16 / 9);
                case VIC._720x576_50Hz_4_3:
                    return new VICParameters(720, 576, 50.00, (double)4 / 3);
                case VIC._720x576_50Hz_16_9:
                    return new VICParameters(720, 576, 50.00, (double)16 / 9);
                case VIC._1280x720_50Hz:
                    return new VICParameters(1280, 720, 50.00, (double)16 / 9);
                case VIC._1920x1080_50Hz:
                    return new VICParameters(1920, 1080, 50.00, (double)16 / 9);
                case VIC._1920x1080_24Hz:
                    return new VICParameters(1920, 1080, 24.00, (double)16 / 9);
                case VIC._1920x1080_25Hz:
                    return new VICParameters(1920, 1080, 25.00, (double)16 / 9);
                case VIC._1920x1080_30Hz:
                    return new VICParameters(1920, 1080, 30.00, (double)16 / 9);
                case VIC._1280x720_24Hz:
                    return new VICParameters(1280, 720, 24.00, (double)16 / 9);
                case VIC._1280x720_25Hz:
                    return new VICParameters(1280, 720, 25.00, (double)16 / 9);
                case VIC._1280x720_30Hz:
                    return new VICParameters(1280, 720, 30.00, (double)16 / 9);
                case VIC._3840x2160_24Hz:
                    return new VICParameters(3840, 2160, 24.00, (double)16 / 9);
                case VIC._3840x2160_25Hz:
                    return new VICParameters(3840, 2160, 25.00, (double)16 / 9);
                case VIC._3840x2160_30Hz:
                    return new VICParameters(3840, 2160, 30.00, (double)16 / 9);
                case VIC._3840x2160_50Hz:
                    return new VICParameters(3840, 2160, 50.00, (double)16 / 9);
                case VIC._3840x2160_60Hz:
                    return new VICParameters(3840, 2160, 60.00, (double)16 / 9);
                case VIC._4096x2160_24Hz:
                    return new VICParameters(4096, 2160, 24.00, (double)1);
                case VIC._4096x2160_25Hz:
                    return new VICParameters(4096, 2160, 25.00, (double)1);
                case VIC._4096x2160_30Hz:
                    return new VICParameters(4096, 2160, 30.00, (double)1);
                case VIC._4096x2160_50Hz:
                    return new VICParameters(4096, 2160, 50.00, (double)1);
                case VIC._4096x2160_60Hz:
                    return new VICParameters(4096, 2160, 60.00, (double)1);
                // _unknown and any other value give all zeros.
                default:
                    return new VICParameters(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Get VIC parameters from a standard factory file with name [WIDTH]_[HEIGHT]_[FRAMERATE].edid
        /// </summary>
        public static VICParameters FromFileFactoryFileName(string fileName)
        {
            // Any exception also becomes null, the same result as a malformed name.
            try
            {
                // A null or empty name goes straight to the null result.
                if (!String.IsNullOrEmpty(fileName))
                {
                    // Remove the .edid extension if present
                    var extensionIndex = fileName.IndexOf('.');
                    // Cuts at the first dot, not the last, so 1920_1080_59.94.edid becomes
                    // 1920_1080_59 and parses as 59 Hz.
                    if(extensionIndex > -1)
                    {
                        fileName = fileName.Substring(0, extensionIndex);
                    }

                    // Split the file name and convert it to VIC parameter stats
                    var parts = fileName.Split('_');
                    // Exactly three underscore-separated parts are needed; 1920_1080 or
                    // a_1920_1080_60 give null.
                    if (parts != null && parts.Count() == 3)
                    {
                        int width = 0;
                        int height = 0;
                        int frameRate = 0;

                        // Each part must be a plain integer, the frame rate included.
                        if (int.TryParse(parts[0], out width) == false)
                        {
                            return null;
                        }

                        if (int.TryParse(parts[1], out height) == false)
                        {
                            return null;
                        }

                        if (int.TryParse(parts[2], out frameRate) == false)
                        {
                            return null;
                        }

                        // The ratio comes from the pixel size: 3840/2160 equals 16/9, but 720/576
                        // gives 1.25 and 4096/2160 about 1.896, which FromVICParameters matches to
                        // no code.
                        return new VICParameters(width, height, frameRate, ((double)width / (double)height));
                    }
                }

                // Reached for null or empty names and for names without exactly three parts.
                return null;
            }
            catch(Exception)
            {
                return null;
            }
        }
    }
}
