/*
 * Holds a stream's address, its enabled flag and its SourceSelection, set from the constructor's
 * address, enable and source arguments.
 */
namespace Echo.Messages
{
    public class StreamConfiguration
    {
        public string Address { get; set; }
        public bool IsEnabled { get; set; }
        public SourceSelection SourceSelection { get; set; }

        public StreamConfiguration(string address, bool enable, SourceSelection source)
        {
            Address = address;
            IsEnabled = enable;
            SourceSelection = source;
        }
    }
}
