/*
 * Asks to delete the layout that has the given name.
 */
namespace Echo.Messages.Requests
{
    public class LayoutDeleteRequest
    {
        public string Name { get; set; }

        public LayoutDeleteRequest(string name)
        {
            this.Name = name;
        }

    }
}
