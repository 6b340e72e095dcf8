/*
 * Display modes numbered 0 to 8 by position, with UNKNOWN last at 8.
 */
namespace Echo.Messages.Enums
{
    public enum DisplayMode
    {
        FAST_SWITCHED,
        FAST_SWITCHED_STRETCH,
        FAST_SWITCHED_CROP,
        GENLOCK,
        GENLOCK_SCALING,
        WALL_FAST_SWITCHED,
        WALL_GENLOCKED,
        MULTIVIEW,
        UNKNOWN
    }
}
