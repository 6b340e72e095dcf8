/*
 * Event payload wrapping one AutoDiscoverUseDHCPResponse. The constructor keeps the given
 * reference, null included, without copying it.
 */
using Echo.Messages.AutoDiscover.Responses;
using System;

namespace Echo.Messages.AutoDiscover.EventArgs
{
    public class UseDHCPCompleteEventArgs
    {
        public AutoDiscoverUseDHCPResponse AutoDiscoverUseDHCPResponse;
        public UseDHCPCompleteEventArgs(AutoDiscoverUseDHCPResponse autoDiscoverUseDHCPResponse)
        {
            AutoDiscoverUseDHCPResponse = autoDiscoverUseDHCPResponse;
        }
    }
}
