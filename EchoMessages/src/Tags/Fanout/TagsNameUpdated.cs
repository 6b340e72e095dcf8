/*
 * Message holding the UpdateTagNameResponse passed to its constructor, kept by reference in a
 * public field.
 */
using Echo.Messages.Tags.Responses;

namespace Echo.Messages.Tags.Fanout
{
    public class TagsNameUpdated
    {
        public UpdateTagNameResponse Response;

        public TagsNameUpdated(UpdateTagNameResponse response)
        {
            Response = response;
        }
    }
}
