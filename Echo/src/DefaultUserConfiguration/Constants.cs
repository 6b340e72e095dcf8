/*
 * Holds shared static values: a fixed service user identifier and heartbeat time limit.
 */
using System;

namespace Echo.DefaultUserConfiguration
{
    public static class Constants
    {
        public static Guid serviceUserGUID = Guid.Parse("0F4E19C8-A9C0-4CF6-ADE1-D71717405FA4");
        public static int MAX_TIME_FOR_HEARTBEATS_IN_SECONDS = 30;
    }
}
