/*
 * Turns display-array layouts, audio, stream and receiver settings into per-device requests, and
 * hands the resulting tasks to ProcessResponsesAsync, whose bool becomes the method's result. The
 * start and restore paths first fetch current device settings through GetSettingsAsync. They keep
 * only CONNECTED devices and send requests only where a device's live state differs from what is
 * wanted. USB stream switching takes a separate route: it looks up both devices in the
 * configuration service, matches them to Icron units by MAC address, clears old pairings and pairs
 * the two units in both directions. The Icron info handler deserializes a request, looks up the
 * device and replies on the same transport message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Echo.Utilities;
using Echo.MessageProcessor;

using Echo.Messages;
using Echo.Messages.Requests;
using Echo.Messages.Enums;
using Echo.Messages.Responses;
using Echo.Messages.Icron;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Aggregate;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.Config;

using Echo.IxtaRio.Requestor;
#region Render method
using AptoResponses = Echo.Messages.IxtaRio.Responses;
#endregion
using Echo.Icron.Requestor;
using Echo.Messages.Icron.Responses;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator
    {
        #region Send individual messages to different translators
        /// <summary>
        /// Builds StartRequests only for sources that have a CONNECTED device whose wanted stream
        /// is not yet STREAMING. Sources with no connected device are skipped rather than started.
        /// Example: a window showing source "TX1", index 0, whose matching stream is connected but
        /// idle, yields one StartRequest for TX1 index 0.
        /// </summary>
        private async Task<bool> StartAllSourcesAsync(DisplayArrayLayoutObject l)
        {
            List<MultiviewLayoutWindow> windows = new List<MultiviewLayoutWindow>();

            // Each of the three layout lists may be null; a null list is skipped. The windows of
            // every layout that is present are flattened into one list.
            if (l.FastSwitchLayouts != null)
            {
                windows.AddRange(l.FastSwitchLayouts.SelectMany(layout => layout.Windows));
            }

            if (l.WallLayouts != null)
            {
                windows.AddRange(l.WallLayouts.SelectMany(layout => layout.Windows));
            }

            if (l.MultiviewLayouts != null)
            {
                windows.AddRange(l.MultiviewLayouts.SelectMany(layout => layout.Windows));
            }

            List<StartRequest> requests = new List<StartRequest>();

            // Grouping by Source removes repeated window sources before the settings lookup. Audio
            // sources are appended without that step, so an ID can appear twice.
            List<string> receiverGetIds = new List<string>(windows.GroupBy(w => w.Source).Select(x => x.Key));
            receiverGetIds.AddRange(l.AudioConfigurations.Select(x => x.Source));

            List<DeviceObject> devices = new List<DeviceObject>();

            // Only successful responses with a non-empty device list count. From each one, the
            // first CONNECTED device is kept, and a response with no connected device adds
            // nothing.
            foreach (DeviceOrDeviceGroupInformationResponse response in await GetSettingsAsync(receiverGetIds))
            {
                if (response.IsSuccess
                    && response.ResponseResult.Devices != null
                    && response.ResponseResult.Devices.Count > 0)
                {
                    if (response.ResponseResult.Devices[0] != null)
                    {
                        DeviceObject device = response.ResponseResult.Devices.Where(x => x.DeviceState == DeviceState.CONNECTED).FirstOrDefault();

                        if (device != null)
                        {
                            devices.Add(device);
                        }
                    }
                }
            }

            // The window list is not deduplicated, so two windows showing the same source, type
            // and index each add their own StartRequest.
            foreach (MultiviewLayoutWindow w in windows)
            {
                // Source IDs are compared case-insensitively by lower-casing both sides.
                DeviceObject device = devices
                    .Where(x => x.DeviceID.ToLower() == w.Source.ToLower())
                    .FirstOrDefault();

                if (device != null)
                {
                    // A stream counts as running only when its type, its index and its STREAMING
                    // state all match the window. Any miss, including a stream that exists but is
                    // stopped, queues a start with TargetGroups.NONE and an empty final argument.
                    StreamObject stream = device.Streams.Where(x => x.Type == w.SourceType && x.Index == w.IndexTX
                        && x.Status.State == StreamState.STREAMING).FirstOrDefault();

                    if (stream == null)
                    {
                        requests.Add(new StartRequest(TargetGroups.NONE, w.Source, w.SourceType, w.IndexTX, string.Empty));
                    }
                }
            }

            // Audio configurations go through the same running-stream test as windows, matched by
            // their own source, type and IndexTX.
            foreach (AudioConfigurationObjectForDisplayArray audioConfig in l.AudioConfigurations)
            {
                DeviceObject device = devices
                    .Where(x => x.DeviceID.ToLower() == audioConfig.Source.ToLower())
                    .FirstOrDefault();

                if (device != null)
                {
                    StreamObject stream = device.Streams.Where(x => x.Type == audioConfig.SourceType && x.Index == audioConfig.IndexTX
                        && x.Status.State == StreamState.STREAMING).FirstOrDefault();

                    if (stream == null)
                    {
                        requests.Add(new StartRequest(TargetGroups.NONE, audioConfig.Source, audioConfig.SourceType, audioConfig.IndexTX, string.Empty));
                    }
                }
            }

            // When nothing needs starting, an empty list goes to ProcessResponsesAsync, and its
            // result for no tasks is returned.
            return await StartSourcesAsync(requests);
        }

        /// <summary>
        /// ToList creates every Start task at once, so all start calls are issued before
        /// ProcessResponsesAsync receives the list.
        /// </summary>
        private Task<bool> StartSourcesAsync(List<StartRequest> startRequests)
        {
            return ProcessResponsesAsync<DeviceOrDeviceGroupInformationResponse>(startRequests.Select(r => singleCommandRequestor.Start(r)).ToList());
        }

        /// <summary>
        /// Sends one request per window, and the layout's OutputMode picks the kind: WALL sends a
        /// genlock request, GENLOCK_SCALING a genlock-scaling request, and any other mode a
        /// fastswitch request. All three take the same arguments: destination groups, the window's
        /// Dest, the aspect ratio, the destination size and FPS with an int cast.
        /// </summary>
        private Task<bool> SetReceiversToFastSwitchGenlockScalingAsync(TransportMessage tm, LayoutConfigurationObject layoutConfiguration)
        {
            return ProcessResponsesAsync<DeviceOrDeviceGroupInformationResponse>(
                layoutConfiguration.Windows.Select(
                    async w =>
                    {
                        switch (layoutConfiguration.OutputMode)
                        {
                            case OutputMode.WALL:
                                {
                                    SetVideoGenlockRequest request = new SetVideoGenlockRequest(
                                        layoutConfiguration.DestinationGroups,
                                        w.Dest,
                                        layoutConfiguration.AspectRatio,
                                        w.DestWidth,
                                        w.DestHeight,
                                        (int)layoutConfiguration.FPS);

                                    return await singleCommandRequestor.SetVideoGenlock(request);
                                }
                            case OutputMode.GENLOCK_SCALING:
                                {
                                    SetVideoGenlockScalingRequest request = new SetVideoGenlockScalingRequest(
                                        layoutConfiguration.DestinationGroups,
                                        w.Dest,
                                        layoutConfiguration.AspectRatio,
                                        w.DestWidth,
                                        w.DestHeight,
                                        (int)layoutConfiguration.FPS);

                                    return await singleCommandRequestor.SetVideoGenlockScaling(request);
                                }
                            default:
                                {
                                    SetVideoFastswitchRequest request = new SetVideoFastswitchRequest(
                                        layoutConfiguration.DestinationGroups,
                                        w.Dest,
                                        layoutConfiguration.AspectRatio,
                                        w.DestWidth,
                                        w.DestHeight,
                                        (int)layoutConfiguration.FPS);

                                    return await singleCommandRequestor.SetVideoFastswitch(request);
                                }
                        }
                    }).ToList());
        }
        /// <summary>
        /// Returns true at once for a null or empty list. Otherwise it reads settings for every
        /// receiver ID and sends fastswitch requests only to connected receivers that have a
        /// FrameBuffer and do not already match the target mode. Receivers that are disconnected,
        /// unknown or without a FrameBuffer are left alone.
        /// </summary>
        private async Task<bool> RestoreReceiversToVicParametersAsync(List<Tuple<string, Messages.Enums.VICParameters>> receivers)
        {
            if (receivers == null || receivers.Count() == 0)
            {
                return true;
            }

            List<string> targets = new List<string>(receivers.Select(x => x.Item1));

            List<DeviceOrDeviceGroupInformationResponse> settings = await GetSettingsAsync(targets);

            List<SetVideoFastswitchRequest> requests = new List<SetVideoFastswitchRequest>();

            foreach (DeviceOrDeviceGroupInformationResponse response in settings)
            {
                if (response.IsSuccess
                    && response.ResponseResult.Devices != null
                    && response.ResponseResult.Devices.Count > 0)
                {
                    if (response.ResponseResult.Devices[0] != null)
                    {
                        DeviceObject device = response.ResponseResult.Devices.Where(x => x.DeviceState == DeviceState.CONNECTED).FirstOrDefault();

                        if (device != null)
                        {
                            if (device.FrameBuffer != null)
                            {
                                // The match is case-insensitive on the device ID. If one ID is
                                // listed twice, only the first tuple is used.
                                Tuple<string, Messages.Enums.VICParameters> match = receivers
                                    .Where(x => x.Item1.ToLower() == device.DeviceID.ToLower())
                                    .FirstOrDefault();

                                if (match != null)
                                {
                                    // A request is needed if the mode is not FAST_SWITCHED_STRETCH
                                    // or if height, width or frame rate differ. Example: a device
                                    // at 1920x1080, 60 in FAST_SWITCHED_STRETCH mode, with a
                                    // target of 1920x1080, 60, sends nothing. With a target frame
                                    // rate of 50, one request goes out with width 1920, height
                                    // 1080 and frame rate 50.
                                    if (device.DisplayMode != Echo.Messages.Enums.DisplayMode.FAST_SWITCHED_STRETCH ||
                                        device.Height != match.Item2.Height ||
                                        device.Width != match.Item2.Width ||
                                        device.FPS != (int)match.Item2.FrameRate)
                                    {
                                        // The aspect ratio is passed as null here, unlike the
                                        // layout path, which passes the layout's AspectRatio.
                                        SetVideoFastswitchRequest request = new SetVideoFastswitchRequest(
                                            TargetGroups.NONE,
                                            device.DeviceID,
                                            null,
                                            match.Item2.Width,
                                            match.Item2.Height,
                                            (int)match.Item2.FrameRate);
                                        requests.Add(request);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return await ProcessResponsesAsync<DeviceOrDeviceGroupInformationResponse>(
                requests.Select(r => singleCommandRequestor.SetVideoFastswitch(r)).ToList());
        }

        /// <summary>
        /// Starts a single audio source, using the configuration's own destination groups instead
        /// of TargetGroups.NONE.
        /// </summary>
        private Task<bool> StartSourcesAsync(TransportMessage otm, AudioConfigurationObject audioConfiguration)
        {
            StartRequest request = new StartRequest(
                audioConfiguration.DestinationGroups,
                audioConfiguration.Source,
                audioConfiguration.SourceType,
                audioConfiguration.IndexTX,
                string.Empty);

            return ProcessResponsesAsync<DeviceOrDeviceGroupInformationResponse>(new List<Task<DeviceOrDeviceGroupInformationResponse>>() { singleCommandRequestor.Start(request) });
        }

        /// <summary>
        /// Joins the audio source stream (type and IndexTX) to the destination's stream (DestType
        /// and IndexRX) with TargetGroups.NONE. The last two arguments are null.
        /// </summary>
        private Task<bool> JoinReceiversAsync(TransportMessage tm, AudioConfigurationObject audioConfiguration)
        {
            JoinRequest request = new JoinRequest(
                audioConfiguration.Source,
                audioConfiguration.SourceType,
                audioConfiguration.IndexTX,
                audioConfiguration.Dest,
                TargetGroups.NONE,
                audioConfiguration.DestType,
                audioConfiguration.IndexRX,
                null,
                null);

            return ProcessResponsesAsync<DeviceOrDeviceGroupInformationResponse>(new List<Task<DeviceOrDeviceGroupInformationResponse>>() { singleCommandRequestor.Join(request) });
        }
        #endregion

        #region Extended Icron Messages
        /// <summary>
        /// USB streams are handled by pairing Icron units directly. Every other stream type is
        /// handled by sending Switch requests for the direction or directions asked for.
        /// </summary>
        private async Task<bool> SwitchStreamsAsync(TransportMessage tm, StreamConfigurationObject streamConfiguration)
        {
            if (streamConfiguration.SourceType == StreamTypes.USB)
            {
                //GetDeviceById
                Messages.Config.Responses.GetDevicesByIDResponse response = await configurationSender.GetDevicesByIDAsync(encryptedAuthToken, new System.Collections.Generic.List<string>() { streamConfiguration.Dest, streamConfiguration.Source });

                #region validate
                if (response == null || !response.Success || response.Devices == null || response.Devices.Count != 2)
                {
                    return false;
                }

                // Receiver and transmitter roles come from the IsReceiver and IsTransmitter flags,
                // not from which ID was Dest or Source.
                DeviceObject rxDevice = response.Devices.Where(x => x.IsReceiver == true).FirstOrDefault();
                DeviceObject txDevice = response.Devices.Where(x => x.IsTransmitter == true).FirstOrDefault();

                if (rxDevice == null || txDevice == null)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", "rxDevice or txDevice was null");
                    return false;
                }

                // Both ends must be CONNECTED before any Icron traffic is sent. The state is
                // traced so a refusal can be explained.
                if (rxDevice.DeviceState != DeviceState.CONNECTED)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", string.Format("rxDevice device state: {0}", rxDevice.DeviceState));
                    return false;
                }

                if (txDevice.DeviceState != DeviceState.CONNECTED)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", string.Format("txDevice device state: {0}", txDevice.DeviceState));
                    return false;
                }
                #endregion

                //GetAllDevices
                GetAllDevicesInformationResponse icronDevices = await icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest());

                #region validate
                if (icronDevices.Devices == null)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", "icron devices was null");
                    return false;
                }

                // Configuration devices are linked to Icron units by MAC address, compared
                // case-insensitively by upper-casing both sides.
                DeviceInformationResponse icronTX = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == txDevice.Icron.MACAddress.ToUpper()).FirstOrDefault();
                DeviceInformationResponse icronRX = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == rxDevice.Icron.MACAddress.ToUpper()).FirstOrDefault();

                if (icronTX == null || icronRX == null)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", "icronTX or icronRX was null");
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", string.Format("icronTX {0}", icronTX == null));
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", string.Format("icronRX {0}", icronRX == null));
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", string.Format("rxDevice {0}", rxDevice == null));
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", string.Format("txDevice {0}", txDevice == null));

                    return false;
                }
                #endregion

                //If the receiver device is paired to the transmitter return true;
                DeviceExtendedInformationResponse icronRXExtended = await icronRequestor.GetAllDevicesExtendedInformation(new DeviceExtendedInformationRequest(0, icronRX.IP));
                // Returns true without changes only when each unit lists the other in
                // PairedMacAddress. This test compares MACs exactly, so a case difference leads to
                // re-pairing. If the receiver's info or its list is null, the code goes straight
                // to pairing.
                DeviceExtendedInformationResponse icronTXExtended = await icronRequestor.GetAllDevicesExtendedInformation(new DeviceExtendedInformationRequest(0, icronTX.IP));
                if (icronRXExtended != null && icronRXExtended.PairedMacAddress != null)
                {
                    if(icronRXExtended.PairedMacAddress.Any(x => x == icronTX.MacAddress)
                        && icronTXExtended != null && icronTXExtended.PairedMacAddress != null
                        && icronTXExtended.PairedMacAddress.Any(x => x == icronRX.MacAddress))
                    {
                        return true;
                    }

                    //Find any device that the receiver is paired to and remove it
                    foreach (string mac in icronRXExtended.PairedMacAddress)
                    {
                        
                        DeviceInformationResponse icronTxToUnpair = icronDevices.Devices.Where(x => x.MacAddress == mac).FirstOrDefault();
                        if (icronTxToUnpair != null)
                        {
                            AcknowledgeResponse remResult = await icronRequestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, mac, icronRX.IP));
                            if (remResult.Command != Commands.ACKNOWLEDGE)
                            {
                                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", "RemoveDevicePairingSync No ACK " + mac + " " + icronRX.IP);
                            }
                            await icronRequestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, icronRX.MacAddress, icronTxToUnpair.IP));
                        }

                    }
                }


                //PairDevice
                AcknowledgeResponse pairRxResult = await icronRequestor.PairToDevice(new PairToDeviceRequest(0, rxDevice.Icron.MACAddress, icronTX.IP));
                if (pairRxResult.Command != Commands.ACKNOWLEDGE)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", "pairRxResult No ACK " + rxDevice.Icron.MACAddress + " " + icronTX.IP);
                }
                AcknowledgeResponse pairTxResult = await icronRequestor.PairToDevice(new PairToDeviceRequest(0, txDevice.Icron.MACAddress, icronRX.IP));
                if (pairTxResult.Command != Commands.ACKNOWLEDGE)
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SwitchStreamsAsync", "pairTxResult No ACK " + txDevice.Icron.MACAddress + " " + icronRX.IP);

                }

                // Succeeds only when both pair calls return ACKNOWLEDGE.
                return pairRxResult.Command == Commands.ACKNOWLEDGE && pairTxResult.Command == Commands.ACKNOWLEDGE;
            }
            else
            {
                // TO_RX sends Source to Dest, TO_TX sends the reverse, and BOTH sends both.
                // Example: Source A index 1 and Dest B index 2 with BOTH gives A/1 to B/2 and B/2
                // to A/1. SourceType is used for both ends. Any other direction value yields no
                // requests.
                List<SwitchRequest> requests = new List<SwitchRequest>();

                if (streamConfiguration.StreamDirection == StreamDirection.BOTH ||
                    streamConfiguration.StreamDirection == StreamDirection.TO_RX)
                {
                    requests.Add(new SwitchRequest(
                        streamConfiguration.Source,
                        streamConfiguration.SourceType,
                        streamConfiguration.IndexTX,
                        streamConfiguration.Dest,
                        streamConfiguration.SourceType,
                        streamConfiguration.IndexRX));
                }

                if (streamConfiguration.StreamDirection == StreamDirection.BOTH ||
                    streamConfiguration.StreamDirection == StreamDirection.TO_TX)
                {
                    requests.Add(new SwitchRequest(
                        streamConfiguration.Dest,
                        streamConfiguration.SourceType,
                        streamConfiguration.IndexRX,
                        streamConfiguration.Source,
                        streamConfiguration.SourceType,
                        streamConfiguration.IndexTX));
                }

                return await ProcessResponsesAsync<DeviceOrDeviceGroupInformationResponse>(
                    requests.Select(r => singleCommandRequestor.Switch(r)).ToList());
            }
        }
        #endregion

        #region Icron Query Methods
        /// <summary>
        /// Handles a request for one device's Icron info: it deserializes the JSON, looks up the
        /// info for its DeviceID, and sends the response linked to the incoming message. A failed
        /// send is only traced and is not reported to the caller.
        /// </summary>
        private async Task OnGetIndividualIcronInfoRequest(TransportMessage tm)
        {
            _rabbitHandler.Deserialize<GetIndividualIcronInfoRequest>(tm.JSON, out GetIndividualIcronInfoRequest request);

            GetIndividualIcronInfoResponse response = await GetIcronInfo(request.DeviceID);

            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnGetIndividualIcronInfoRequest", "Sending Icron info for " + request.DeviceID);
            bool sent = await _rabbitHandler.SendResponseAsync<GetIndividualIcronInfoResponse>(response, tm);
            // Logs, for example, "TX1 was not sent" when SendResponseAsync returns false.
            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnGetIndividualIcronInfoRequest", request.DeviceID + " was" + (sent ? String.Empty : " not") + " sent");
        }
        #endregion
    }
}
