/*
 * Holds one status, None or Started; ToString serializes the object to JSON, where CurrentStatus
 * appears as its integer value by default.
 */
using Newtonsoft.Json;

namespace Echo.Utilities.FileMessage
{
    public class RabbitWrapperFileMessage
    {
        public enum Status
        {
            None,
            Started,
        }

        public Status CurrentStatus;

        public RabbitWrapperFileMessage(Status currentStatus)
        {
            CurrentStatus = currentStatus;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
