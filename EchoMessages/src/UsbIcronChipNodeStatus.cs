/*
 * Reports a chip-present flag and a MAC address string for a USB chip node, both taken straight
 * from the constructor.
 */
namespace Echo.Messages
{
    public class UsbIcronChipNodeStatus
    {
        public bool IsChipPresent { get; set; }
        public string MacAddress { get; set; }

        public UsbIcronChipNodeStatus(bool chip_present, string mac_address)
        {
            IsChipPresent = chip_present;
            MacAddress = mac_address;
        }
    }
}
