/*
 * Holds a single device ID, an EntityTypeEnum value and an unsigned Order number; it carries no
 * auth token.
 */
using Echo.Messages.Enums;

namespace Echo.Messages.Config.Requests
{
    public class SetDeviceOrderRequest
    {
        public string DeviceID;
        public EntityTypeEnum EntityType;
        public uint Order;

        public SetDeviceOrderRequest(string deviceID, EntityTypeEnum entityType, uint order)
        {
            this.DeviceID = deviceID;
            this.EntityType = entityType;
            this.Order = order;
        }
    }
}
