/*
 * Reads an Icron device's network mode, IP address, subnet mask and gateway by switching its RS232
 * stream 1 to this host and sending thirteen I2C read commands one at a time. A handler on the
 * listener's RS232ReceivedEvent translates matching reply lines into a shared ConcurrentBag. After
 * each command, the method polls that bag until an entry of the expected RS232Type appears or
 * about a second passes. It then stops the stream and assembles the dotted addresses. Most
 * failures are logged and returned as an ERROR response with IO_ERROR rather than thrown, and the
 * handler is always unsubscribed in the finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

using InstalledMap = System.Collections.Concurrent.ConcurrentDictionary<string, System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<string, System.Type>, object>>;
using Echo.Utilities;
using Echo.Messages.AutoDiscover;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using static Echo.Utilities.Helpers;
using Echo.IxtaRio.Requestor;
using Echo.IxtaRio.Translator;
using Echo.Messages.IxtaRio.EventArgs.Fanout;
using Echo.Messages.Aggregate.Responses;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator
    {
        #region get individual icron info
        /// <summary>
        /// Returns a response whose IcronInfo holds the device ID and, on full success,
        /// NetworkMode, IP, Subnet and Gateway. The whole sequence can take roughly the Icron sleep
        /// timer plus up to about one second for each of the thirteen stages.
        /// </summary>
        private async Task<GetIndividualIcronInfoResponse> GetIcronInfo(string deviceID)
        {
            // Status starts as SUCCESS and is only overwritten on the error paths, so a path that
            // never sets it reports success.
            GetIndividualIcronInfoResponse response = new GetIndividualIcronInfoResponse();
            response.Status = Response.Statuses.SUCCESS;
            response.IcronInfo.DeviceID = deviceID;
            // Shared between the event handler, which adds on whatever thread raises the event,
            // and the polling loops below, which read it; ConcurrentBag allows both at once, and
            // its enumeration works on a snapshot.
            ConcurrentBag<IxtaRioRS232Translation> ixtaRioIPOctetList = new ConcurrentBag<IxtaRioRS232Translation>();


            EventHandler<RS232ReceivedArgs> singleRcvDelegate;
            // Captured in a local so the same delegate instance can be removed in the finally
            // block; a fresh lambda would not unsubscribe.
            singleRcvDelegate = (sender, e) =>
            {
                // Takes only stream 1 traffic for this device, and drops lines that begin with the
                // read or write command text itself (checked case-insensitively), so only other
                // lines on the stream reach translation.
                if (e.StreamIndex == 1 && e.DeviceID == deviceID && !e.Data.ToLower().StartsWith("#i2cw 3 ") && !e.Data.ToLower().StartsWith("#i2cr 3 "))
                {
                    try
                    {
                        string data = e.Data;
                        // Strips these fixed fragments before the bracket check, so a line is
                        // judged by what is left after removal.
                        data = data.Replace(@"Dev[a0] ", string.Empty);
                        data = data.Replace(@"Reg", string.Empty);
                        // Lines that do not start with "[" after stripping are ignored silently
                        // and never reach the bag.
                        if (data.StartsWith("["))
                        {
                            // Nothing here checks whether this RS232Type is already in the bag, so
                            // a repeated reply adds a second entry of the same type.
                            ixtaRioIPOctetList.Add(IxtaRioRS232Translate(data));
                        }

                    }
                    catch (Exception ex)
                    {
                        // A reply that fails to translate is logged and dropped, so the matching
                        // polling loop just keeps waiting until it times out.
                        _rabbitHandler.Trace(RabbitHandler.TraceType.Error, this.GetType().Name, "GetIcronInfo", $"Error getting IxtaRio IP information from device '{e.DeviceID}': stream index: {e.StreamIndex}, data: {e.Data}, message: {ex.Message}");
                    }
                }


            };

            try
            {
                // Subscribing before the switch and the first command means no reply can arrive
                // before the handler is attached.
                _listener.RS232ReceivedEvent += singleRcvDelegate;
                // Routes the device's RS232 stream 1 to this host's local IP, looked up through
                // the local MAC repository; without this the replies would not reach the listener.
                SwitchRequest switchRequest = new SwitchRequest(deviceID, StreamTypes.RS232, 1, string.Empty, StreamTypes.RS232, 1)
                {
                    DestinationIPAddress = WindowsManagement.GetLocalIPFromLocalMACRepository(_rabbitHandler.Tracer).ToString()
                };
                DeviceOrDeviceGroupInformationResponse singleSwitchToRS232streamResponse = await singleCommandRequestor.Switch(switchRequest);                

                // A RequestID of -1 is the only failure checked here; the method returns ERROR
                // before any command is sent, and the finally block still unsubscribes.
                if (singleSwitchToRS232streamResponse.RequestID == -1)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, this.GetType().Name, "GetIcronInfo", "RS232 Switch to 1 failed for " + deviceID + ".  RequestID is -1.");

                    response.Status = Response.Statuses.ERROR;
                    response.Error = new ResponseError(ResponseError.Errors.IO_ERROR, string.Empty);
                    return response;
                }

                //make sure we sleep a little because icrons have issue switching between telnet and rs232
                await Task.Delay(this._icronSleepTimer);

                // One request object is reused for every command; only Data changes before each
                // SendUART call.
                SendRS232Request sendRS232Request = new SendRS232Request(TargetGroups.NONE, deviceID, 1, "");
                int currentWait = 0;
                int waitAmount = 10;
                // Each stage waits in 10 ms steps and throws once the counter passes 1000, so
                // after about 101 delays; the actual time can be longer because Task.Delay only
                // guarantees a minimum.
                int maxWait = waitAmount * 100;
               
                var currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.NetworkMode;
                // Each command is followed by a loop that waits for the RS232Type set just above
                // it, so the command text and the awaited type have to be changed together.
                sendRS232Request.Data = @"#i2cr 3 0xA0 0x91 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);                
                // The condition checks only for at least one entry of the current type, so an
                // entry left over from an earlier command would end the wait at once.
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {                    
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        // The timeout exception leaves the rest of the sequence and is handled by
                        // the dedicated catch below, which still stops the stream.
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }
                // The counter is reset before each stage, so every stage gets its own budget
                // instead of sharing one.
                currentWait = 0;


                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.FirstIP;             
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xA1 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.SecondIP;
                // The stages are strictly sequential: the next command is sent only after the
                // previous type has arrived or the method has thrown.
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xA2 0x01\r";               
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.ThirdIP;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xA3 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.FourthIP;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xA4 0x01\r";
                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }


                currentWait = 0;                
                // The four subnet stages follow the same send-then-poll pattern as the IP stages.
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.FirstSubnet;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xB1 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;             
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.SecondSubnet;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xB2 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;              
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.ThirdSubnet;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xB3 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;               
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.FourthSubnet;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xB4 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                //Gateway Information

                currentWait = 0;               
                // The four gateway stages are the last reads before the stream is stopped.
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.FirstGateway;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xC1 0x01\r";               
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;                
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.SecondGateway;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xC2 0x01\r";               
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;               
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.ThirdGateway;
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xC3 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                currentWait = 0;                
                currentTS232Type = IxtaRioRS232Translation.RS232TypeEnum.FourthGateway;
                // After this stage all thirteen types are present in the bag, which is why the
                // First calls further down can find a match.
                sendRS232Request.Data = @"#i2cr 3 0xA0 0xC4 0x01\r";                
                await singleCommandRequestor.SendUART(sendRS232Request);
                while (ixtaRioIPOctetList.Where(o => o.RS232Type == currentTS232Type).Count() == 0)
                {
                    await Task.Delay(waitAmount);
                    currentWait += waitAmount;

                    if (currentWait > maxWait)
                    {
                        throw new GetIcronInfoTimeoutException($"Waiting for {currentTS232Type} took longer than {maxWait / 1000f} seconds");
                    }
                }

                
                // The stream is stopped only after every read has succeeded; a failed stop returns
                // ERROR before any address is assembled, so IcronInfo then carries only the device
                // ID.
                DeviceOrDeviceGroupInformationResponse singleStopRS232StreamResponse = await singleCommandRequestor.Stop(new StopRequest(TargetGroups.NONE, deviceID, StreamTypes.RS232, 1, false));

                if (!singleStopRS232StreamResponse.IsSuccess)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, this.GetType().Name, "GetIcronInfo", $"RS232 Stop for 1 failed for {deviceID}: {singleStopRS232StreamResponse.Error?.Error}: {singleStopRS232StreamResponse.Error?.Message}.");

                    response.Status = Response.Statuses.ERROR;
                    response.Error = new ResponseError(ResponseError.Errors.IO_ERROR, string.Empty);
                    return response;
                }

                
                // Errors while assembling are logged, and the response keeps SUCCESS with whatever
                // fields were set before the throw.
                try
                {
                    IcronInfo icronInfo = response.IcronInfo;

                    var networkModeHit = ixtaRioIPOctetList.FirstOrDefault(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.NetworkMode);
                    // The null-conditional keeps a missing NetworkMode entry from throwing here,
                    // unlike the First calls below.
                    int? tmpNetworkMode = networkModeHit?.Value;
                    // Only a value of 1 (what SetIcronStaticIPAsync writes) gives Static. Any other value, or no
                    // NetworkMode reply at all, gives DHCP, because a missing value falls back to 0.
                    icronInfo.NetworkMode = (tmpNetworkMode ?? 0) == 1 ? NetworkMode.MANUAL : NetworkMode.DHCP;

                    response.IcronInfo.IP = $@"{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.FirstIP).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.SecondIP).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.ThirdIP).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.FourthIP).Value}";
                    response.IcronInfo.Subnet = $@"{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.FirstSubnet).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.SecondSubnet).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.ThirdSubnet).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.FourthSubnet).Value}";
                    // Built the same way from the four gateway entries; each First throws if its
                    // type is absent, which sends control to the catch just below.
                    response.IcronInfo.Gateway = $@"{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.FirstGateway).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.SecondGateway).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.ThirdGateway).Value}.{ixtaRioIPOctetList.First(avipo => avipo.RS232Type == IxtaRioRS232Translation.RS232TypeEnum.FourthGateway).Value}";

                }
                catch (Exception ex)
                {
                    _rabbitHandler.TraceError(this.GetType().Name, "GetIcronInfo", ex);
                }

            }
            catch (GetIcronInfoTimeoutException ex)
            {
                // A timeout is reported as IO_ERROR, but the stream is still stopped so the device
                // is not left switched to this host.
                _rabbitHandler.TraceError(this.GetType().Name, "GetIcronInfo", ex);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.IO_ERROR, string.Empty);

                // This Stop call runs inside the catch block, so an exception it throws is not
                // handled by the general catch below; only the finally block runs.
                DeviceOrDeviceGroupInformationResponse singleStopRS232StreamResponse1 = await singleCommandRequestor.Stop(new StopRequest(TargetGroups.NONE, deviceID, StreamTypes.RS232, 1, false));

                // Both outcomes of the stop return the same ERROR response; this branch only adds
                // a debug trace with the stop error.
                if (!singleStopRS232StreamResponse1.IsSuccess)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, this.GetType().Name, "GetIcronInfo", $"RS232 Stop for 1 failed for {deviceID}: {singleStopRS232StreamResponse1.Error?.Error}: {singleStopRS232StreamResponse1.Error?.Message}.");

                    response.Status = Response.Statuses.ERROR;
                    response.Error = new ResponseError(ResponseError.Errors.IO_ERROR, string.Empty);
                    return response;
                }

                return response;
            }
            catch (Exception ex)
            {
                // This path covers switch, send or stop failures that are not timeouts, and it
                // issues no Stop request before returning.
                _rabbitHandler.TraceError(this.GetType().Name, "GetIcronInfo", ex);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.IO_ERROR, string.Empty);
                return response;
            }
            finally
            {
                //make sure the event unsubscribes from the stream we're listening to.
                _listener.RS232ReceivedEvent -= singleRcvDelegate;
            }

            // Reached only by the normal path, either after the addresses are assembled or after
            // an assembly error was logged; the handler has already been removed by the finally
            // block.
            return response;
        }
        #endregion
    }
}
