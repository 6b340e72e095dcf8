/*
 * Field-less event payload; only its type carries meaning for subscribers.
 */
namespace Echo.Messages.Interprocess.EventArgs.Fanout
{
    public class ConfigsUploadedArgs
    {
        public ConfigsUploadedArgs()
        {

        }
    }
}
