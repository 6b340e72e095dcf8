/*
 * Numeric command codes. Each member is set to an explicit hex value, so the byte a member stands
 * for is fixed by this list and not by member order.
 */
namespace Echo.Messages
{
    public enum Commands
    {
        //////////////////////////////////
        // General Commands
        //////////////////////////////////
        REQUEST_DEVICE_INFORMATION                  = 0x00,
        REPLY_DEVICE_INFORMATION                    = 0x01,
        PAIR_TO_DEVICE                              = 0x02,
        REMOVE_DEVICE_PAIRING                       = 0x03,
        ACKNOWLEDGE                                 = 0x03,
        /// <summary>
        /// Codes 0x04 and 0x05 have no member here, so casting either of them to Commands gives an
        /// unnamed value.
        /// </summary>
        USE_DHCP                                    = 0x06,
        USE_STATIC_IP                               = 0x07,
        NEGATIVE_ACKNOWLEDGE                        = 0x08,
        FILTER_STRATEGY                             = 0x09,
        RESET_DEVICE                                = 0x0C,
        REQUEST_CONFIGURATION_INFORMATION           = 0x0D,
        REMOVE_ALL_PAIRINGS                         = 0x11,
        FORCE_PAIR_TO_DEVICE                        = 0x12,

        // Error Codes
        TIMEOUT                                     = 0xFF
    }
}
