/*
 * Wraps a list of display array configurations. The constructor keeps the caller's list reference,
 * so later edits to that list show through in the request.
 */
using System.Collections.Generic;
using Echo.Messages.Config;

namespace Echo.Messages.Aggregate.Requests
{
    public class ClearDisplayArraysRequest
    {
        public List<DisplayArrayConfigurationObject> DisplayArrays { get; set; }

        public ClearDisplayArraysRequest(List<DisplayArrayConfigurationObject> displayArrays)
        {
            this.DisplayArrays = displayArrays;
        }
    }
}
