using Echo.Messages;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Xunit;

namespace Echo.Tests
{
    public class DeviceObjectTests
    {
        private const string Identity = "\"identity\":{\"engine\":0,\"firmware_version\":\"4.1\",\"is_receiver\":true,\"is_transmitter\":false}";
        private const string Stream = "\"streams\":[{\"type\":\"HDMI\",\"index\":0}]";
        private const string Subscription = "\"subscriptions\":[{\"type\":\"HDMI\",\"index\":0}]";

        private static DeviceState State(string body)
        {
            return JsonConvert.DeserializeObject<DeviceObject>("{\"device_id\":\"d880390000a1\"," + body + "}").DeviceState;
        }

        private static string Status(bool active)
        {
            return "\"status\":{\"active\":" + (active ? "true" : "false") + "}";
        }

        [Fact]
        public void ActiveDeviceWithStreamsAndSubscriptionsIsConnected()
        {
            Assert.Equal(DeviceState.CONNECTED, State(Identity + "," + Status(true) + "," + Stream + "," + Subscription));
        }

        [Fact]
        public void MissingPartsGiveDisconnectedOrUnreachable()
        {
            Assert.Equal(DeviceState.DISCONNECTED, State(Status(true) + "," + Stream + "," + Subscription));
            Assert.Equal(DeviceState.DISCONNECTED, State(Identity + "," + Status(false) + "," + Stream + "," + Subscription));
            Assert.Equal(DeviceState.UNREACHABLE, State(Identity + "," + Status(true) + "," + Subscription));
            Assert.Equal(DeviceState.UNREACHABLE, State(Identity + "," + Status(true) + "," + Stream));
        }

        [Fact]
        public void ErrorsWin()
        {
            string connected = Identity + "," + Status(true) + "," + Stream + "," + Subscription;

            Assert.Equal(DeviceState.DISCONNECTED, State(connected + ",\"error\":{\"device_id\":\"d880390000a1\",\"reason\":\"DEVICE_NOT_FOUND\"}"));
            Assert.Equal(DeviceState.ERROR, State(connected + ",\"error\":{\"device_id\":\"d880390000a1\",\"reason\":\"IO_ERROR\"}"));
        }
    }
}
