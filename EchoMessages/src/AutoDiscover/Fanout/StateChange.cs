/*
 * Message pairing an event type with the affected StateInfo and a success flag. StateInfo is kept
 * by reference, so later changes to it show through.
 */
using Echo.Messages.Enums;

namespace Echo.Messages.AutoDiscover.Fanout
{
    public class StateChange
    {
        public AutoDiscoverHostStateChangeEventType EventType;
        public StateInfo StateInfo;
        public bool Success;

        public StateChange(AutoDiscoverHostStateChangeEventType eventType, StateInfo stateInfo, bool success)
        {
            this.EventType = eventType;
            this.StateInfo = stateInfo;
            this.Success = success;
        }
    }
}
