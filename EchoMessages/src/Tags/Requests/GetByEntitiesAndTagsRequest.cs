/*
 * Request pairing a list of entity IDs with a list of tags. Both lists are stored by reference
 * exactly as passed, with no checks.
 */
using Echo.Messages.Enums;
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class GetByEntitiesAndTagsRequest
    {
        public List<string> EntityIDList;
        public List<TagObject> TagList;

        public GetByEntitiesAndTagsRequest( List<string> entityIDList, List<TagObject> tagList)
        {
            EntityIDList = entityIDList;
            TagList = tagList;
        }
    }
}
