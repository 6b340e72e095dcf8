/*
 * Has no fields, so the type itself is the only information it conveys.
 */
namespace Echo.Messages.Interprocess.Fanout
{
    public class ConfigsDeleted
    {
        public ConfigsDeleted()
        {
        }
    }
}
