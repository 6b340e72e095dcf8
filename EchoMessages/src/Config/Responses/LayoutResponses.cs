/*
 * Wraps DisplayArrayLayoutObject layouts in success-and-message replies for create, get-all and
 * delete; the constructors pass success and message to BaseResponse and keep the layout or list as
 * given.
 */
using Echo.Messages.Config;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class CreateLayoutResponse : BaseResponse    // <requirement>Layouts/LayoutConfigurationManager.cs</requirement>
    {
        /// <summary>
        /// The created layout as a whole object, including its fast-switch, multiview and wall
        /// layouts and any audio and stream configurations.
        /// </summary>
        public DisplayArrayLayoutObject LayoutConfiguration { get; set; }
        public CreateLayoutResponse(bool success, string message, DisplayArrayLayoutObject layoutConfig) : base(success, message)
        {
            LayoutConfiguration = layoutConfig;
        }
    }
    public class GetAllLayoutsResponse : BaseResponse   // <requirement>Layouts/LayoutConfigurationManager.cs</requirement>
    {
        public List<DisplayArrayLayoutObject> Layouts { get; set; }
        public GetAllLayoutsResponse(bool success, string message, List<DisplayArrayLayoutObject> layouts) : base(success, message)
        {
            Layouts = layouts;
        }
    }
    /// <summary>
    /// Only success and message come back; no deleted IDs are listed.
    /// </summary>
    public class DeleteLayoutsByIDResponse : BaseResponse   // <requirement>Layouts/LayoutConfigurationManager.cs</requirement><requirement>DataLayer/LayoutConfigurationManager.cs</requirement>
    {
        public DeleteLayoutsByIDResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
