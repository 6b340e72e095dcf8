/*
 * GPIO pin direction: INPUT is 0 and OUTPUT is 1.
 */
namespace Echo.Messages.Enums
{
    public enum GPIOMode
    {
        INPUT = 0,
        OUTPUT = 1,
    }
}
