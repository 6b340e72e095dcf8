/*
 * Holds the Main enum setting of an analog audio output node, set through the constructor and
 * writable afterwards.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Echo.Messages
{
    public class AnalogAudioOutputNodeConfig
    {
        public Echo.Messages.Enums.Main Main { get; set; }

        public AnalogAudioOutputNodeConfig(Echo.Messages.Enums.Main main)
        {
            Main = main;
        }
    }
}
