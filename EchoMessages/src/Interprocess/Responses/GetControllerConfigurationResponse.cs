/*
 * Holds the same nine settings fields as ConfigureControllerRequest, but neither constructor
 * assigns them. Strings start null, TimeTicks 0 and Redundancy false until set.
 * ConfigureControllerRequest's default constructor uses empty strings instead.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetControllerConfigurationResponse : Response
    {

        public string IP;
        public string Subnet;
        public string Gateway;
        public string ControllerName;
        public long TimeTicks;
        public string TimeZoneID;
        public string NTPServer;
        public bool Redundancy;
        public string BackupControllerIP;

        public GetControllerConfigurationResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public GetControllerConfigurationResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }

}
