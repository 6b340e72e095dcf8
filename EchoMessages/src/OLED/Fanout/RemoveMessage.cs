namespace Echo.Messages.OLED.Fanout
{
    /// <summary>
    /// Fanout message naming the text to remove from the display.
    /// </summary>
    public class RemoveMessage
    {
        public string Message;

        public RemoveMessage(string message)
        {
            Message = message;
        }


    }
}
