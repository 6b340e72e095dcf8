/*
 * IT content type codes 0 to 4, with NO_DATA at 0.
 */
namespace Echo.Messages.Enums
{
    public enum ITContentType
    {
        NO_DATA = 0,
        GRAPHICS = 1,
        PHOTO = 2,
        CINEMA = 3,
        GAME = 4
    }
}
