/*
 * Request holding a list of tags, stored by reference exactly as passed.
 */
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class GetEntitiesByTagsRequest
    {
        public List<TagObject> TagList;


        public GetEntitiesByTagsRequest( List<TagObject> tagList)
        {
            TagList = tagList;
        }
    }
}
