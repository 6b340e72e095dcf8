/*
 * Request naming one tag. The parameterless constructor supplies a new TagObject, so Tag is never
 * null after it runs.
 */
namespace Echo.Messages.Tags.Requests
{
    public class GetTagHierarchyRequest
    {
        public TagObject Tag;

        public GetTagHierarchyRequest()
        {
            Tag = new TagObject();
        }


        public GetTagHierarchyRequest( TagObject tag)
        {
            Tag = tag;
        }
    }
}
