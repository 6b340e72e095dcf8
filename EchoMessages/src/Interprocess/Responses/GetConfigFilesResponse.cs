/*
 * Returns a config-files archive as raw bytes alongside the Response status.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetConfigFilesResponse : Response
    {

        public byte[] ConfigFilesArchive;

        public GetConfigFilesResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            // An empty array rather than null, so Length can be read on a PROCESSING response
            // without a null check.
            ConfigFilesArchive = new byte[0];
        }


        public GetConfigFilesResponse(Statuses status, int? request_id, ResponseError error, byte[] configFilesArchive)
            :base(status, request_id, error)
        {
            // Stored as passed, so this constructor can leave the field null.
            ConfigFilesArchive = configFilesArchive;
        }
    }
}
