/*
 * Message holding the TagsResponse passed to its constructor, kept by reference in a public field.
 */
using Echo.Messages.Tags.Responses;

namespace Echo.Messages.Tags.Fanout
{
    public class TagsUpdated
    {
        public TagsResponse TagsResponse;

        public TagsUpdated(TagsResponse tagsResponse)
        {
            TagsResponse = tagsResponse;
        }
    }
}
