/*
 * Window fill: VIDEO is 0 and BLACK is 1.
 */
namespace Echo.Messages.Enums
{
    public enum WindowContent
    {
        VIDEO = 0,
        BLACK = 1
    }
}
