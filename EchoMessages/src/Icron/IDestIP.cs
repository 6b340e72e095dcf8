/*
 * Exposes a destination IP string that can be both read and set.
 */
using System;

namespace Echo.Messages.Icron
{
    public interface IDestIP
    {
        String DestIP { get; set; }
    }
}
