/*
 * Builds a set-video request fixed to wall display mode. The base SetVideoRequest receives the
 * target group, the target and DisplayMode.wall, and this class adds an aspect ratio mode, width,
 * height and frame rate, horizontal and vertical offsets and keep values, a destination rectangle
 * and a fast-switch flag. Every value is stored as passed, with no range checks.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;

namespace Echo.Messages.Requests
{
    public class SetVideoWallRequest : SetVideoRequest
    {                
        public AspectRatioMode AspectRatioMode { get;set; }        
        public int Width { get; set; }
        public int Height { get; set; }       
        public int Fps { get; set; }
        public int HorizontalOffset { get; set; }
        public int VerticalOffset { get; set; }
        public int HorizontalKeep { get; set; }
        public int VerticalKeep { get; set; }
        public int DestTop { get; set; }
        public int DestLeft { get; set; }
        public int DestWidth { get; set; }
        public int DestHeight { get; set; }
        public bool WallFastSwitchMode { get; set; }

        /// <summary>
        /// Arguments are positional and many are adjacent ints. destLeft comes before destTop here
        /// although the properties declare DestTop first: passing 100 then 50 in those two slots
        /// sets DestLeft to 100 and DestTop to 50.
        /// </summary>
        public SetVideoWallRequest(TargetGroups targetGroup,
                                   string target,
                                   AspectRatioMode aspectRatioMode,
                                   int width,
                                   int height,
                                   int fps,
                                   int horizontalOffset,
                                   int verticalOffset,
                                   int horizontalKeep,
                                   int verticalKeep,
                                   int destLeft,
                                   int destTop,
                                   int destWidth,
                                   int destHeight,
                                   bool wallFastSwitchMode)
            :base(targetGroup, target, DisplayMode.wall)
        {           
            AspectRatioMode = aspectRatioMode;
            Width = width;
            Height = height;
            Fps = fps;
            HorizontalOffset = horizontalOffset;
            VerticalOffset = verticalOffset;
            HorizontalKeep = horizontalKeep;
            VerticalKeep = verticalKeep;
            DestTop = destTop;
            DestLeft = destLeft;
            DestWidth = destWidth;
            DestHeight = destHeight;
            WallFastSwitchMode = wallFastSwitchMode;
        }
    }
}
