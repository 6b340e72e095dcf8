/*
 * A response that carries only a TagEntitiesList, which the constructor creates empty, instead of
 * the larger set of lists in TagsResponse.
 */
using System.Collections.Generic;
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class TagsForEntitiesResponse : Echo.Messages.Responses.Response
    {
        public List<TagEntitiesObject> TagEntitiesList;

        public TagsForEntitiesResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            TagEntitiesList = new List<TagEntitiesObject>();
        }
    }
}
