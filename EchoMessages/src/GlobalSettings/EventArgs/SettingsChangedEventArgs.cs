/*
 * Wraps one Settings instance in a public field set by the constructor.
 */
using System;

namespace Echo.Messages.GlobalSettings.EventArgs
{
    public class SettingsChangedEventArgs
    {
        public Settings Settings;

        public SettingsChangedEventArgs(Settings settings)
        {
            this.Settings = settings;
        }

    }
}
