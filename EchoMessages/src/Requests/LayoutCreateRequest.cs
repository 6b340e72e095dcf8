/*
 * Asks to create a named layout with the given width and height; the constructor only copies the
 * values and checks none of them.
 */
namespace Echo.Messages.Requests
{
    public class LayoutCreateRequest
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public LayoutCreateRequest(string name, int width, int height)
        {
            this.Name = name;
            this.Width = width;
            this.Height = height;
        }
    }
}
