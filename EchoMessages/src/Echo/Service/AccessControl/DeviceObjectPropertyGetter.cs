/*
 * Reads settings from a DeviceObject by finding a node by type and index in Device.Nodes and
 * casting its Configuration to the expected config type. The constructor rejects a null device,
 * and the receiver and transmitter getters build on the stored Device. The obsolete attribute is
 * set to error, so any use fails compilation.
 */
using System;
using System.Linq;
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Service.AccessControl
{
    [System.Obsolete("DeviceObjectPropertyGetter is no longer used.", true)]
    public class DeviceObjectPropertyGetter 
    {
        public DeviceObject Device { get; private set; }

        public DeviceObjectPropertyGetter(DeviceObject device)
        {
            if (device == null)
            {
                throw new Exception("device cannot be null");
            }
            Device = device;
        }

        public int GetButton(int index)
        {
            // First throws when no button has this index; if several match, the earliest in Nodes
            // wins.
            var button = Device.Nodes.Where(n => n.Type == NodeType.BUTTON && n.Index == index).First();
            return ((ButtonActionConfig)button.Configuration).Value;
        }

        public int GetLED(int index)
        {
            var led = Device.Nodes.Where(n => n.Type == NodeType.LED && n.Index == index).First();
            return ((LedNodeConfig)led.Configuration).Function.Value;
        }

        public UartNodeConfig GetUART(int index)
        {
            var uart = Device.Nodes.Where(n => n.Type == NodeType.UART && n.Index == index).First();
            return ((UartNodeConfig)uart.Configuration);
        }

        public NetworkInterfaceNodeConfig GetNetwork()
        {
            // Takes the first network interface node, with no index filter.
            var net = Device.Nodes.Where(n => n.Type == NodeType.NETWORK_INTERFACE).First();
            return ((NetworkInterfaceNodeConfig)net.Configuration);
        }
    }
}
