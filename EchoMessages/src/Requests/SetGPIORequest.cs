/*
 * Sets one GPIO line on a target, chosen by Index, to a mode serialized by name and to an integer
 * value. Equality is inherited from SetRequest and ignores index, mode and value.
 */
using System;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class SetGPIORequest : SetRequest
    {
        public int Index;
        
        [JsonConverter(typeof(StringEnumConverter))]
        public GPIOMode Mode;

        public int Value;

        public SetGPIORequest(TargetGroups targetGroup, string target, int index, GPIOMode mode, int value)
            : base(targetGroup, target)
        {
            this.Index = index;
            this.Mode = mode;
            this.Value = value;
        }
    }
}
