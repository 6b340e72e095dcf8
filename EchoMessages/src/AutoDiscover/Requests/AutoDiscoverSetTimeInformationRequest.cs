/*
 * Request pairing a DateTime with a TimeZoneInfo. Nothing checks that the DateTime's Kind agrees
 * with the zone.
 */
using System;

namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverSetTimeInformationRequest
    {
        public DateTime Time;
        public TimeZoneInfo TimeZone;

        public AutoDiscoverSetTimeInformationRequest(DateTime time, TimeZoneInfo timeZone)
        {
            this.Time = time;
            this.TimeZone = timeZone;
        }
    }
}
