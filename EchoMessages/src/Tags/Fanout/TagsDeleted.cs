/*
 * Message holding the TagsResponse passed to its constructor, kept by reference in a public field.
 */
using Echo.Messages.Tags.Responses;

namespace Echo.Messages.Tags.Fanout
{
    public class TagsDeleted
    {
        public TagsResponse TagsResponse;

        public TagsDeleted(TagsResponse tagsResponse)
        {
            TagsResponse = tagsResponse;
        }
    }
}
