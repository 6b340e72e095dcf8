/*
 * Plain record naming a receiver device and surface paired with a transmitter device and IndexTX.
 * The constructor stores all four values with no null or range checks.
 */
namespace Echo.Messages.Aggregate.Responses
{
    public class Layer
    {
        public string ReceiverDeviceID { get; set; }
        public int ReceiverSurface { get; set; }
        public string TransmitterDeviceID { get; set; }
        public int IndexTX { get; set; }

        public Layer(string receiverDeviceID, int receiverSurface,
                     string transmitterDeviceID, int indexTX)
        {
            ReceiverDeviceID = receiverDeviceID;
            ReceiverSurface = receiverSurface;
            TransmitterDeviceID = transmitterDeviceID;
            IndexTX = indexTX;
        }
    }
}
