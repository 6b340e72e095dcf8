/*
 * Defines the discovery reply: a CustomMessage with Type fixed to DiscoverResponse and carrying
 * the responder's controller info.
 */
using System;

namespace Echo.Utilities.Discover
{
    [Serializable]
    public class DiscoverResponse : CustomMessage
    {
        #region Properties
        /// <summary>
        /// Set from the constructor argument and read by requestors through DiscoverResponseArgs.
        /// </summary>
        public Echo.Messages.Interprocess.ControllerInfo ControllerInfo;
        #endregion
        public DiscoverResponse(string company, string product, Echo.Messages.Interprocess.ControllerInfo controllerInfo) : base(company, product)
        {
            Type = MessageType.DiscoverResponse;
            ControllerInfo = controllerInfo;
        }
    }
}
