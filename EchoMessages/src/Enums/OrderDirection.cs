/*
 * Ordering step: Up is 0 and Down is 1.
 */
namespace Echo.Messages.Enums
{
    public enum OrderDirection
    {
        Up,
        Down
    }
}
