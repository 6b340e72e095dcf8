/*
 * Byte order or raw form: little_endian is 0, big_endian is 1 and bytes is 2.
 */
namespace Echo.Messages.Enums
{
    public enum StringType
    {
        little_endian = 0,
        big_endian = 1,
        bytes = 2
    }
}
