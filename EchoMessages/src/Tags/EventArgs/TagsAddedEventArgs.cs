/*
 * Holds the TagsResponse given to the constructor in a public field, by reference, for event
 * handlers.
 */
using Echo.Messages.Tags.Responses;
using System;

namespace Echo.Messages.Tags.EventArgs
{
    public class TagsAddedEventArgs
    {
        public TagsResponse TagsResponse;

        public TagsAddedEventArgs(TagsResponse tagsResponse)
        {
            TagsResponse = tagsResponse;
        }
    }
}
