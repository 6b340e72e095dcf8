/*
 * No fields of its own and no default constructor, so all three base values are required.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.JsonApi.Responses
{
    public class EnableRS232Response : Response
    {
        public EnableRS232Response(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }

}
