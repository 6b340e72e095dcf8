/*
 * Shares its name with DisplayMode in Echo.Messages.Enums, so code that imports both namespaces
 * must qualify it.
 */
namespace Echo.Messages.Requests
{
    public enum DisplayMode
    {
        genlock,                // 0x00
        genlock_scaling,        // 0x01
        fastswitch,             // 0x02
        wall,                   // 0x03
        multiview               // 0x04
    };
}
