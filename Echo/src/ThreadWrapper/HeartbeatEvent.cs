/*
 * Carries a worker name and the UTC time the event was created, published as a periodic heartbeat.
 */
using System;

namespace Echo.ThreadWrapper
{
    public class HeartbeatEvent
    {
        public string Name { get; set; }
        public DateTime OccurredAt { get; set; }

        public HeartbeatEvent(string name)
        {
            this.Name = name;
            this.OccurredAt = DateTime.UtcNow;
        }
    }
}
