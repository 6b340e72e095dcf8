using System;
using System.Net;
using System.Threading.Tasks;
using Echo.IxtaRio.Requestor;
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Newtonsoft.Json;
using Echo.Utilities;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator
    {
        /// <summary>
        ///     This function will send an I2C command to iCron devices to change them to DHCP
        /// </summary>
        /// <returns>bool - success if true else failure</returns>
        private async Task<bool> SetIcronDHCPAsync(string deviceID)
        {
            try
            {
                // set switching to icron to send the I2C command
                var switchRequest = new SwitchRequest(deviceID, StreamTypes.RS232, 1, string.Empty, StreamTypes.RS232, 1);
                // The destination is the local host's own address, so the switch is asked of the
                // extender from this machine.
                switchRequest.DestinationIPAddress =
                    WindowsManagement.GetLocalIPFromLocalMACRepository(_rabbitHandler.Tracer).ToString();
                await singleCommandRequestor.Switch(switchRequest);
                // give system time to process switch command
                await Task.Delay(_icronSleepTimer);
                // Register 0x91 selects the addressing mode: 0x00 here, 0x01 in the static path.
                var uarCommand = new SendRS232Request(TargetGroups.NONE, deviceID, 1, null)
                {
                    Data = "#i2cw 3 0xA0 0x91 0x00\\r"
                };
                // Unlike the static path, this send is synchronous and not awaited, so a failure
                // inside it surfaces here as an exception and turns into a false result.
                singleCommandRequestor.SendUARTSync(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including a partly applied sequence, returns false; nothing records
                // how far the writes got.
                return false;
            }
        }

        /// <summary>
        ///     This function will send an I2C command to iCron devices to change them to Static IP
        /// </summary>
        /// <returns>
        ///     bool - success if true else failure
        /// </returns>
        private async Task<bool> SetIcronStaticIPAsync(string deviceID, IPAddress ipAddress, IPAddress subnet,
            IPAddress gateway)
        {
            // Steps run in a fixed order: switch, mode register, then four octets each of address
            // (0xA1 to 0xA4), mask (0xB1 to 0xB4) and gateway (0xC1 to 0xC4). Each write is
            // followed by the same delay.
            try
            {
                // set switching to icron to send the I2C command
                var switchRequest = new SwitchRequest(deviceID, StreamTypes.RS232, 1, string.Empty, StreamTypes.RS232, 1);
                switchRequest.DestinationIPAddress =
                    WindowsManagement.GetLocalIPFromLocalMACRepository(_rabbitHandler.Tracer).ToString();
                await singleCommandRequestor.Switch(switchRequest);
                // give system time to process switch command
                await Task.Delay(_icronSleepTimer);
                // first step set device to I2C static ip mode
                var uarCommand = new SendRS232Request(TargetGroups.NONE, deviceID, 1, null);
                // The request object is reused for every write; only Data changes between sends.
                uarCommand.Data = "#i2cw 3 0xA0 0x91 0x01\\r";
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                // second step is set IP address
                var bytes = ipAddress.GetAddressBytes();
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xA1 0x{0:X2}\\r", bytes[0]);
                // Each send is awaited, then paced by _icronSleepTimer before the next register
                // write.
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xA2 0x{0:X2}\\r", bytes[1]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xA3 0x{0:X2}\\r", bytes[2]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xA4 0x{0:X2}\\r", bytes[3]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                // third step set subnet address
                bytes = subnet.GetAddressBytes();
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xB1 0x{0:X2}\\r", bytes[0]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xB2 0x{0:X2}\\r", bytes[1]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xB3 0x{0:X2}\\r", bytes[2]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xB4 0x{0:X2}\\r", bytes[3]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                // fourth step is set IP gateway
                bytes = gateway.GetAddressBytes();
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xC1 0x{0:X2}\\r", bytes[0]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xC2 0x{0:X2}\\r", bytes[1]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xC3 0x{0:X2}\\r", bytes[2]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                uarCommand.Data = String.Format("#i2cw 3 0xA0 0xC4 0x{0:X2}\\r", bytes[3]);
                await singleCommandRequestor.SendUART(uarCommand);
                // give system time to process sendUART command
                await Task.Delay(_icronSleepTimer);
                return true;
            }
            catch (Exception e)
            {
                // A false result can follow writes that already changed the unit's mode or some
                // octets.
                return false;
            }
        }

        /// <summary>
        /// Private to this class, so only its own members can throw or catch this type by name.
        /// </summary>
        private class GetIcronInfoTimeoutException :Exception
        {
            public GetIcronInfoTimeoutException(string message) : base(message)
            {
            }

            public GetIcronInfoTimeoutException(string message, Exception innerException) 
                :base(message, innerException)
            {
            }
        }
    }
}
