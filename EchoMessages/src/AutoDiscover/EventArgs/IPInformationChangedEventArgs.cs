/*
 * Event payload wrapping one AutoDiscoverSetIPInformationResponse. The constructor stores the
 * reference as given, so readers see the same object, and it accepts null.
 */
using Echo.Messages.AutoDiscover.Responses;
using System;

namespace Echo.Messages.AutoDiscover.EventArgs
{
    public class IPInformationChangedEventArgs
    {
        public AutoDiscoverSetIPInformationResponse AutoDiscoverSetIPInformationResponse;
        public IPInformationChangedEventArgs(AutoDiscoverSetIPInformationResponse autoDiscoverSetIPInformationResponse)
        {
            AutoDiscoverSetIPInformationResponse = autoDiscoverSetIPInformationResponse;
        }
    }
}
