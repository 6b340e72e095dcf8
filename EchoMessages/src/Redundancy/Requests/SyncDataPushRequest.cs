/*
 * Carries a sender IP and the byte array held in ZippedContentsOfConfigDirectory, both stored as
 * passed without copying.
 */
namespace Echo.Messages.Redundancy.Requests
{
    public class SyncDataPushRequest
    {
        public string SenderIP;
        public byte[] ZippedContentsOfConfigDirectory;

        public SyncDataPushRequest(string senderIP, byte[] zippedContentsOfConfigDirectory)
        {
            SenderIP = senderIP;
            ZippedContentsOfConfigDirectory = zippedContentsOfConfigDirectory;
        }
    }
}
