/*
 * Event payload wrapping one AutoDiscoverResponse, stored by reference unchanged, with null
 * accepted.
 */
using Echo.Messages.AutoDiscover.Responses;
using System;

namespace Echo.Messages.AutoDiscover.EventArgs
{
    public class IPChangedEventArgs
    {
        public AutoDiscoverResponse AutoDiscoverResponse;
        public IPChangedEventArgs(AutoDiscoverResponse autoDiscoverResponse)
        {
            AutoDiscoverResponse = autoDiscoverResponse;
        }
    }
}
