/*
 * Defines the discover request: a CustomMessage whose Type is fixed to DiscoverMessage.
 */
using System;
namespace Echo.Utilities.Discover
{
    [Serializable]
    public class DiscoverMessage : CustomMessage
    {
        #region Constructors
        public DiscoverMessage(string company, string product) : base(company, product)
        {
            Type = MessageType.DiscoverMessage;
        }
        #endregion
    }
}
