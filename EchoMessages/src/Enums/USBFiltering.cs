/*
 * Byte-backed USB filter codes from 0 to 4, so each fits in one byte.
 */
namespace Echo.Messages.Enums
{
    public enum USBFiltering : byte
    {
        ALLOWALL = 0,
        ALLOWHIDHUB = 1,
        BLOCKMASSSTORAGE = 2,
        ALLOWHIDHUBSMARTCARD = 3,
        ALLOWVENDORONLY = 4
    }
}
