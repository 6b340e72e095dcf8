/*
 * Holds the TagsResponse given to the constructor in a public field, by reference, for event
 * handlers.
 */
using Echo.Messages.Tags.Responses;
using System;

namespace Echo.Messages.Tags.EventArgs
{
    public class TagsUpdatedEventArgs
    {
        public TagsResponse TagsResponse;

        public TagsUpdatedEventArgs(TagsResponse tagsResponse)
        {
            TagsResponse = tagsResponse;
        }
    }
}
