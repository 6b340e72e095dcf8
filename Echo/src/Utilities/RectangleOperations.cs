using System.Drawing;

namespace Echo.Utilities
{
    public class RectangleOperations
    {
        // returns intersection of two rectangles,
        // passing values as the rectangle constructor would, see Rectangle class
        public static System.Tuple<int, int, int, int> Intersect(System.Tuple<int, int, int, int> r1, System.Tuple<int, int, int, int> r2)
        {
            // Rectangle.Intersect returns an empty rectangle (0,0,0,0) when the two do not
            // overlap.
            Rectangle intersection = Rectangle.Intersect(new Rectangle(r1.Item1, r1.Item2, r1.Item3, r1.Item4), new Rectangle(r2.Item1, r2.Item2, r2.Item3, r2.Item4));
            return new System.Tuple<int, int, int, int>(intersection.X, intersection.Y, intersection.Width, intersection.Height);
        }
    }
}
