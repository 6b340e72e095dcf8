/*
 * Entity kinds as bit flags, so values combine with the | operator. Both is Transmitter |
 * Receiver, which is 3.
 */
using System;

namespace Echo.Messages.Enums
{
    [Flags]
    public enum EntityTypeEnum
    {
        None = 0,
        Transmitter = 1,
        Receiver = 2,
        Layout = 4,
        DisplayArray = 8,
        Controller = 16,
        User = 32,
        Icron = 64,
        Both = Transmitter | Receiver
    }
}
