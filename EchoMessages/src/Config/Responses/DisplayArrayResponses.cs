/*
 * Wraps display array configurations in success-and-message replies for create, get-all, get-by-ID
 * and delete; each constructor passes success and message to BaseResponse and stores the given
 * object or list as is, including null.
 */
using Echo.Messages.Config;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class CreateDisplayArrayResponse : BaseResponse   // <requirement>Arrays/DisplayArrayManager.cs</requirement>
    {
        public DisplayArrayConfigurationObject DisplayArrayConfiguration { get; set; }
        public CreateDisplayArrayResponse(bool success, string message, DisplayArrayConfigurationObject displayArrayConfig) : base(success, message)
        {
            DisplayArrayConfiguration = displayArrayConfig;
        }
    }
    public class GetAllDisplayArraysResponse : BaseResponse // <requirement>Arrays/DisplayArrayManager.cs</requirement>
    {
        public List<DisplayArrayConfigurationObject> DisplayArrays { get; set; }
        public GetAllDisplayArraysResponse(bool success, string message, List<DisplayArrayConfigurationObject> displayArrays) : base(success, message)
        {
            DisplayArrays = displayArrays;
        }
    }
    /// <summary>
    /// Results come back as a list rather than a single object, so callers read DisplayArrays even
    /// when asking for one ID.
    /// </summary>
    public class GetDisplayArrayByIDResponse : BaseResponse // <requirement>Arrays/DisplayArrayManager.cs</requirement>
    {
        public List<DisplayArrayConfigurationObject> DisplayArrays { get; set; }
        public GetDisplayArrayByIDResponse(bool success, string message, List<DisplayArrayConfigurationObject> displayArray) : base(success, message)
        {
            DisplayArrays = displayArray;
        }
    }
    /// <summary>
    /// Delete reports only success and message; unlike the device delete reply, it lists no removed
    /// IDs.
    /// </summary>
    public class DeleteDisplayArrayByIDResponse : BaseResponse // <requirement>Arrays/DisplayArrayManager.cs</requirement><requirement>DataLayer/LayoutConfigurationManager.cs</requirement>
    {
        public DeleteDisplayArrayByIDResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
