/*
 * Scaling choice whose implicit values agree with the commented codes.
 */
namespace Echo.Messages.Requests
{
    public enum AspectRatioMode
    {
        stretch,                          //00
        crop                              //01
    }
}
