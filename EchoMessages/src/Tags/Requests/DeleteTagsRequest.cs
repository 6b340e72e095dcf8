/*
 * Request holding the tags to delete and a flag. The list is stored by reference, so changes the
 * caller makes later show through.
 */
using System;
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class DeleteTagsRequest
    {
        public List<TagObject> TagList;
        public Boolean SystemRequest; //delete worldwide tags


        public DeleteTagsRequest( List<TagObject> tagList, Boolean systemRequest)
        {
            TagList = tagList;
            SystemRequest = systemRequest;
        }
    }
}
