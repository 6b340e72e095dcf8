using Echo.Messages.Enums;
using Echo.Messages.Responses;

namespace Echo.Messages.Redundancy.Responses
{
    /// <summary>
    /// Ping reply adding PongIP and ControllerType to the status, request ID and error passed to
    /// Response. Like SyncDataPushResponse it has no parameterless constructor, so every instance
    /// is built with all five values.
    /// </summary>
    public class PingResponse :Response
    {
        
        public string PongIP { get; set; }
        public ControllerType ControllerType { get; set; }

        public PingResponse(Statuses status,
                                    int? request_id,
                                    ResponseError error,
                                    string pongIP,
                                    ControllerType controllerType)
            : base(status, request_id, error)
        {
            PongIP = pongIP;
            ControllerType = controllerType;
        }
    }
}
