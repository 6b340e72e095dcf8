/*
 * Holds the width and height a scaler node is configured with, stored without range checks.
 */
namespace Echo.Messages
{
    public class ScalerNodeConfig
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public ScalerNodeConfig(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
