/*
 * Carries a display array ID typed as Guid, unlike the string IDs elsewhere, and a
 * DisplayArrayLayoutObject, plus BaseRequest's encrypted auth token.
 */
using System;

namespace Echo.Messages.Config.Requests
{
    public class SetLastLayoutOnDisplayArrayRequest : BaseRequest
    {
        public Guid DisplayArrayID { get; set; }
        public DisplayArrayLayoutObject Layout { get; set; }


        public SetLastLayoutOnDisplayArrayRequest(string encryptedAuthToken, Guid displayArrayID, DisplayArrayLayoutObject layout) : base(encryptedAuthToken)
        {
            DisplayArrayID = displayArrayID;
            Layout = layout;
        }
    }
}
