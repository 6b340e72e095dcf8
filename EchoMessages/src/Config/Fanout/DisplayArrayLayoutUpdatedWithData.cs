/*
 * Carries a display array ID as a string plus the whole DisplayArrayLayoutObject, not just an ID,
 * with BaseResponse's success flag and message.
 */
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class DisplayArrayLayoutUpdatedWithData : BaseResponse
    {
        public string DisplayArrayID { get; set; }
        public DisplayArrayLayoutObject Layout { get; set; }

        public DisplayArrayLayoutUpdatedWithData(bool success, string message, string displayArrayID, DisplayArrayLayoutObject layout) : base(success, message)
        {
            this.DisplayArrayID = displayArrayID;
            this.Layout = layout;
        }
    }
}
