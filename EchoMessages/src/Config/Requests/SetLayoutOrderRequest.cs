/*
 * Holds one layout ID and an unsigned Order number; it carries no auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class SetLayoutOrderRequest
    {
        public string LayoutID;
        public uint Order;

        public SetLayoutOrderRequest(string layoutID, uint order)
        {
            this.LayoutID = layoutID;
            this.Order = order;
        }
    }
}
