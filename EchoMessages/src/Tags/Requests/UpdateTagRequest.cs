/*
 * Request pairing an existing tag with a name string, both stored as passed.
 */
namespace Echo.Messages.Tags.Requests
{
    public class UpdateTagRequest
    {
        public TagObject Tag;
        public string Name;

        public UpdateTagRequest( TagObject tag, string name)
        {
            Tag = tag;
            Name = name;
        }
    }
}
