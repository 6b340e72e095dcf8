/*
 * Request carrying a sender IP and software bytes. The constructor keeps the caller's array
 * reference, so later changes to that array show through.
 */
namespace Echo.Messages.Redundancy.Requests
{
    public class UpdateBackupSoftwareRequest
    {
        public string SenderIP;
        public byte[] PrimaryControllerSoftware;

        public UpdateBackupSoftwareRequest(string senderIP, byte[] primaryControllerSoftware)
        {
            this.SenderIP = senderIP;
            this.PrimaryControllerSoftware = primaryControllerSoftware;
        }
    }
}
