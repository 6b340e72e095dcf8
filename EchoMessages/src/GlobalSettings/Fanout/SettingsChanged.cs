/*
 * Holds one Settings reference, assigned by the constructor, in a public field.
 */
namespace Echo.Messages.GlobalSettings.Fanout
{
    public class SettingsChanged
    {
        public Settings Settings;

        public SettingsChanged(Settings settings)
        {
            this.Settings = settings;
        }

    }
}
