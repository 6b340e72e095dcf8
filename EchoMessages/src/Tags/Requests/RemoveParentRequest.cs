/*
 * Request naming one parent tag, stored exactly as passed.
 */
namespace Echo.Messages.Tags.Requests
{
    public class RemoveParentRequest
    {
        public TagObject ParentTag;


        public RemoveParentRequest( TagObject parentTag)
        {
            ParentTag = parentTag;
        }
    }
}
