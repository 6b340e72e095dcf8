/*
 * Holds the UpdateTagNameResponse given to the constructor in a public field, by reference, for
 * event handlers.
 */
using Echo.Messages.Tags.Responses;
using System;

namespace Echo.Messages.Tags.EventArgs
{
    public class TagsNameUpdatedEventArgs
    {
        public UpdateTagNameResponse Response;

        public TagsNameUpdatedEventArgs(UpdateTagNameResponse response)
        {
            Response = response;
        }
    }
}
