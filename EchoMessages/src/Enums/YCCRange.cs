/*
 * YCC range: LIMITED is 0 and FULL is 1.
 */
namespace Echo.Messages.Enums
{
    public enum YCCRange
    {
        LIMITED = 0,
        FULL = 1
    }
}
