/*
 * Holds a subscription's address and enabled flag, the same as StreamConfiguration but without a
 * source selection.
 */
namespace Echo.Messages
{
    public class SubscriptionConfiguration
    {
        public string Address { get; set; }
        public bool IsEnabled { get; set; }

        public SubscriptionConfiguration(string address, bool enable)
        {
            Address = address;
            IsEnabled = enable;
        }
    }
}
