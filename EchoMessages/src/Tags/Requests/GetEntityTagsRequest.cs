/*
 * Request holding a list of entity IDs, stored by reference exactly as passed.
 */
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class GetEntityTagsRequest
    {
        public List<string> EntityIDList;


        public GetEntityTagsRequest( List<string> entityIDList)
        {
            EntityIDList = entityIDList;
        }
    }
}
