/*
 * Writes settings into a DeviceObject by locating each node by type and index, as the getter does,
 * and replacing its Configuration with a new config object. Each setter returns this, so calls
 * chain, for example SetButton(0, 2).SetLED(1, 3). The obsolete attribute is set to error, so any
 * use fails compilation.
 */
using System;
using System.Linq;
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Service.AccessControl
{
    [System.Obsolete("DeviceObjectPropertySetter is no longer used.", true)]
    public class DeviceObjectPropertySetter 
    {
        public DeviceObject Device { get; private set; }

        public DeviceObjectPropertySetter(DeviceObject device)
        {
            if (device == null)
            {
                throw new Exception("device cannot be null");
            }
            Device = device;
        }

        public DeviceObjectPropertySetter SetButton(int index, int value)
        {
            var button = Device.Nodes.Where(n => n.Type == NodeType.BUTTON && n.Index == index).First();
            // Choices is null, so the new config's CurrentChoice returns null.
            button.Configuration = new ButtonActionConfig(value, null);
            return this;
        }

        public DeviceObjectPropertySetter SetLED(int index, int value)
        {
            var led = Device.Nodes.Where(n => n.Type == NodeType.LED && n.Index == index).First();
            led.Configuration = new LedNodeConfig(new LedFunctionConfig(value, null));
            return this;
        }

        public DeviceObjectPropertySetter SetUART(int index, UartNodeConfig settings)
        {
            var uart = Device.Nodes.Where(n => n.Type == NodeType.UART && n.Index == index).First();
            // Builds a new config from the four values, so later assignments to properties of
            // settings do not reach the node.
            uart.Configuration = new UartNodeConfig(
                settings.BaudRate,
                settings.DataBits,
                settings.StopBits,
                settings.Parity
            );
            return this;
        }
    }
}
