/*
 * Fanout wrapper around a single OLEDMessage. Each constructor builds a new OLEDMessage from its
 * arguments, so rules such as a zero duration becoming 1000 and CurrentDisplayAmount starting at
 * zero come from OLEDMessage itself.
 */
namespace Echo.Messages.OLED.Fanout
{
    public class DisplayMessage
    {
        public OLEDMessage Message { get; set; }
        /// <summary>
        /// Gives an OLEDMessage with empty strings, DisplayDuration 1000, Normal priority and
        /// ShowStatus false.
        /// </summary>
        public DisplayMessage()
        {
            Message = new OLEDMessage();
        }

        /// <summary>
        /// With this form the message text is also used as LogFileData, and MessageToRemove stays
        /// empty.
        /// </summary>
        public DisplayMessage(string message, 
                              int displayDuration, 
                              int displayAmount, 
                              OLEDMessage.OLEDMessagePriority priority,
                              bool showStatus)
        {
            Message = new OLEDMessage(message, displayDuration, displayAmount, priority, showStatus);
        }

        /// <summary>
        /// Separate log text is kept, and MessageToRemove stays empty.
        /// </summary>
        public DisplayMessage(string message, 
                              string logFileData,
                              int displayDuration, 
                              int displayAmount, 
                              OLEDMessage.OLEDMessagePriority priority,
                              bool showStatus)
        {
            Message = new OLEDMessage(message, logFileData, displayDuration, displayAmount, priority, showStatus);
        }

        /// <summary>
        /// The only form that sets MessageToRemove.
        /// </summary>
        public DisplayMessage(string message,
                              string messageToRemove,
                              string logFileData,
                              int displayDuration,
                              int displayAmount,
                              OLEDMessage.OLEDMessagePriority priority,
                              bool showStatus)
        {
            Message = new OLEDMessage(message, messageToRemove, logFileData, displayDuration, displayAmount, priority, showStatus);
        }
    }
}
