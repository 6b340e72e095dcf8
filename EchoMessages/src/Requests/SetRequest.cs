/*
 * Base for requests aimed at a target device or device group. Its constructor is protected, so
 * only subclasses can build one. Two requests are equal when they share runtime type and group and
 * their targets match ignoring case.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class SetRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup;

        public string Target { get; set; }
        protected SetRequest(TargetGroups targetGroup, string target)
        {
            this.TargetGroup = targetGroup;
            this.Target = target;
        }

        public override bool Equals(object obj)
        {
            // If parameter is null or of another type, return false.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            SetRequest other = (SetRequest)obj;
            // For example, targets "RX-1" and "rx-1" compare equal, and through ?. a null target
            // equals only another null target.
            return this.TargetGroup == other.TargetGroup && this.Target?.ToLower() == other.Target?.ToLower();

        }

        public override int GetHashCode()
        {
            return (this.TargetGroup.GetHashCode() ^ this.TargetGroup.GetHashCode());
        }
    }
}
