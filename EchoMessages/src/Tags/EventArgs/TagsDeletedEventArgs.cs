/*
 * Holds the TagsResponse given to the constructor in a public field, by reference, for event
 * handlers.
 */
using Echo.Messages.Tags.Responses;
using System;

namespace Echo.Messages.Tags.EventArgs
{
    public class TagsDeletedEventArgs
    {
        public TagsResponse TagsResponse;

        public TagsDeletedEventArgs(TagsResponse tagsResponse)
        {
            TagsResponse = tagsResponse;
        }
    }
}
