/*
 * Describes which windows to clear, grouped by display array. Each WindowsToClear holds the
 * fast-switch, wall and multiview window lists for one array, and ClearWindowsRequest carries a
 * list of these groups.
 */
using System.Collections.Generic;
using Echo.Messages.Config;
using Echo.Messages.Enums;

namespace Echo.Messages.Aggregate.Requests
{
    public class WindowsToClear
    {
        public List<MultiviewLayoutWindow> FastswitchWindows { get; set; }
        public List<MultiviewLayoutWindow> WallWindows { get; set; }
        public List<MultiviewLayoutWindow> MultiviewWindows { get; set; }
        public DisplayArrayConfigurationObject DisplayArray { get; set; }

        /// <summary>
        /// Leaves every list and DisplayArray null; callers must assign them or check for null.
        /// </summary>
        public WindowsToClear()
        {

        }
    }

    public class ClearWindowsRequest
    {
        public List<WindowsToClear> WindowsToClear { get; set; }

        public ClearWindowsRequest(List<WindowsToClear> windowsToClear)
        {
            this.WindowsToClear = windowsToClear;
        }
    }
}
