/*
 * Event payload wrapping one AutoDiscoverSetIPResponse, stored by reference as given. A null
 * response is accepted and passed through.
 */
using Echo.Messages.AutoDiscover.Responses;
using System;

namespace Echo.Messages.AutoDiscover.EventArgs
{
    public class AssignIPCompleteEventArgs
    {
        public AutoDiscoverSetIPResponse AutoDiscoverSetIPResponse;
        public AssignIPCompleteEventArgs(AutoDiscoverSetIPResponse autoDiscoverSetIPResponse)
        {
            AutoDiscoverSetIPResponse = autoDiscoverSetIPResponse;
        }
    }
}
