/*
 * Asks for the description of the layout that has the given name.
 */
namespace Echo.Messages.Requests
{
    public class LayoutDescribeRequest
    {
        public string Name { get; set; }
        public LayoutDescribeRequest(string name)
        {
            this.Name = name;
        }
    }

}
