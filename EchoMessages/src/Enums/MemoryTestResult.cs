/*
 * Memory test outcome: PASS is 0, FAIL is 1 and SKIP is 2.
 */
namespace Echo.Messages.Enums
{
    public enum MemoryTestResult
    {
        PASS = 0,
        FAIL = 1,
        SKIP = 2
    }
}
