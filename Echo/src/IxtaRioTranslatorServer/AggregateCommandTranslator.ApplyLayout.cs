/*
 * Handles an apply-layout request by normalizing the incoming layout, then either clearing the
 * display array when the layout holds nothing or reconfiguring its devices. Reconfiguring stops
 * streams the new layout no longer uses, starts sources, applies each fast-switch, multiview and
 * wall layout, configures audio and video, and stores the layout as the display array's last
 * layout. A SUCCESS response listing the applied layers, or an ERROR response with the exception
 * message, goes back through the rabbit handler. StopReceivingSourcesAsync tears down USB pairings
 * through the Icron requestor, stops NDI streams and sends leave requests for audio and displays,
 * all concurrently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using DevOne.Security.Cryptography.BCrypt;
using Echo.Configuration;
using Echo.MessageProcessor;
using Echo.Messages;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.Config;
using Echo.Messages.Enums;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Utilities;
using Newtonsoft.Json;
using static Echo.Utilities.RabbitHandler;

namespace Echo.IxtaRioTranslatorServer
{
    // Encapsulates all top level commands from client.
    public partial class AggregateCommandTranslator
    {
        /// <summary>
        /// Reads the request from tm.JSON; only the steps inside the try block lead to the ERROR
        /// response in the catch.
        /// </summary>
        private async Task OnApplyLayoutRequestAsync(TransportMessage tm)
        {
            _rabbitHandler.Trace(TraceType.Debug, this.GetType().Name, "OnApplyLayoutRequest", $"Begin {tm}");

            ApplyLayoutRequest taggedRequest = null;
            _rabbitHandler.Deserialize(tm.JSON, out taggedRequest);

            try
            {
                // An empty current ID falls back to the original ID, so the layout built for a
                // failed lookup further down still carries a display array ID.
                if (string.IsNullOrEmpty(taggedRequest.Layout.CurrentDisplayArrayID))
                {
                    taggedRequest.Layout.CurrentDisplayArrayID = taggedRequest.Layout.OriginalDisplayArrayID;
                }

                // Null lists become empty lists so the emptiness check below can read Count on all
                // five without null checks.
                if (taggedRequest.Layout.FastSwitchLayouts == null)
                {
                    taggedRequest.Layout.FastSwitchLayouts = new List<LayoutConfigurationObject>();
                }

                if (taggedRequest.Layout.MultiviewLayouts == null)
                {
                    taggedRequest.Layout.MultiviewLayouts = new List<LayoutConfigurationObject>();
                }

                if (taggedRequest.Layout.WallLayouts == null)
                {
                    taggedRequest.Layout.WallLayouts = new List<LayoutConfigurationObject>();
                }

                if (taggedRequest.Layout.StreamConfigurations == null)
                {
                    taggedRequest.Layout.StreamConfigurations = new List<StreamConfigurationObjectForDisplayArray>();
                }

                if (taggedRequest.Layout.AudioConfigurations == null)
                {
                    taggedRequest.Layout.AudioConfigurations = new List<AudioConfigurationObjectForDisplayArray>();
                }

                // Stays empty on the clear path, so the success response then reports no applied
                // layers.
                List<Layer> layersApplied = new List<Layer>();

                // When all five lists are empty, the layout carries nothing to show, and the
                // display array is cleared instead of configured.
                if (taggedRequest.Layout.FastSwitchLayouts.Count == 0 && taggedRequest.Layout.MultiviewLayouts.Count == 0 &&
                    taggedRequest.Layout.WallLayouts.Count == 0 && taggedRequest.Layout.AudioConfigurations.Count == 0 &&
                    taggedRequest.Layout.StreamConfigurations.Count == 0)
                {
                    // The clear request is serialized and wrapped in a new TransportMessage with
                    // empty routing strings, so the existing clear handler is reused through its
                    // message entry point.
                    ClearDisplayArraysRequest clearDisplayArraysRes = new ClearDisplayArraysRequest(new List<DisplayArrayConfigurationObject>() { taggedRequest.DisplayArray });
                    string clearDisplayArraysResJSON = null;
                    _rabbitHandler.Serialize(clearDisplayArraysRes, out clearDisplayArraysResJSON);
                    await OnClearDisplayArraysAsync(new TransportMessage(clearDisplayArraysResJSON, string.Empty, string.Empty, string.Empty));
                }
                else
                {
                    var modelLayout = taggedRequest.Layout;

                    // These three steps work on the request before any device is inspected, so
                    // later steps see what they produce.
                    DeriveWindows(taggedRequest.DisplayArray, modelLayout);

                    HandleUSBLastPairing(taggedRequest);

                    HandleSingleWindowWall(taggedRequest);

                    // The settings lookup below covers every device of the display array.
                    var devicesToInspect = taggedRequest.DisplayArray.Devices.Select(x => x.DeviceID).ToList();

                    List<DeviceObject> rxDevices = new List<DeviceObject>();
                    var deviceSettings = await this.GetSettingsAsync(devicesToInspect);
                    // From each successful, non-empty settings response only the first CONNECTED
                    // device is kept; failed or empty responses add nothing, so rxDevices can hold
                    // fewer entries than devicesToInspect.
                    foreach (var deviceSettingsRes in deviceSettings)
                    {
                        if (deviceSettingsRes.IsSuccess && deviceSettingsRes.ResponseResult.Devices != null && deviceSettingsRes.ResponseResult.Devices.Count > 0)
                        {
                            var rx = deviceSettingsRes.ResponseResult.Devices.Where(x => x.DeviceState == DeviceState.CONNECTED).FirstOrDefault();
                            if (rx != null)
                            {
                                rxDevices.Add(rx);
                            }
                        }
                    }

                    // Get clone of display array BEFORE stopping receiving unused sources
                    var tmpDA = this.configurationSender.GetDisplayArraysByID(encryptedAuthToken, taggedRequest.DisplayArray.ID.ToString());

                    // Stop receiving sources on devices that are going to be released
                    if (tmpDA.Success && tmpDA.DisplayArrays.Count > 0)
                    {
                        // The new layout is compared against the stored current layout of the
                        // display array.
                        await StopReceivingUnusedSourcesAsync(modelLayout, tmpDA.DisplayArrays[0].CurrentLayout, tmpDA.DisplayArrays[0], rxDevices);
                    }
                    else
                    {
                        // When the lookup fails or returns no array, the previous layout is a new
                        // one with empty layout lists and the current ID in both ID fields, so the
                        // stop step finds no earlier layouts to compare against.
                        await StopReceivingUnusedSourcesAsync(modelLayout, new DisplayArrayLayoutObject(Guid.NewGuid(), "", taggedRequest.Layout.CurrentDisplayArrayID, taggedRequest.Layout.CurrentDisplayArrayID, new List<LayoutConfigurationObject>(), new List<LayoutConfigurationObject>(), new List<LayoutConfigurationObject>(), null, null), taggedRequest.DisplayArray, rxDevices);
                    }

                    // Starts sources first.
                    if (await StartAllSourcesAsync(modelLayout) == false)
                    {
                        // A failed source start is only logged; the layout is still applied.
                        _rabbitHandler.Trace(TraceType.Error, this.GetType().Name, "OnApplyLayoutRequest", "Start all sources failed!");
                    }

                    // Update bezel compensation for wall layouts before applying the wall layouts
                    if (taggedRequest.Layout.WallLayouts != null && tmpDA.Success && tmpDA.DisplayArrays != null && tmpDA.DisplayArrays.Count > 0)
                    {
                        // This uses the stored snapshot only when the lookup above succeeded and
                        // returned at least one display array.
                        HandleBezelComp(tmpDA.DisplayArrays[0], taggedRequest.Layout.WallLayouts);
                    }

                    // Every layout's task starts as soon as Select runs under ToList, so all
                    // layout configurations are applied concurrently.
                    var layersAppliedTasks = (modelLayout.FastSwitchLayouts ?? new List<LayoutConfigurationObject>())
                        .Concat(modelLayout.MultiviewLayouts ?? new List<LayoutConfigurationObject>())
                        .Concat(modelLayout.WallLayouts ?? new List<LayoutConfigurationObject>())
                        .Select(layout => OnLayoutConfigurationObjectAsync(tm, layout, rxDevices)).ToList();

                    await Task.WhenAll(layersAppliedTasks);

                    // After WhenAll, Result does not block; the layers are flattened in
                    // fast-switch, multiview, wall order, and a faulted task has already rethrown
                    // at WhenAll into the catch.
                    layersApplied = layersAppliedTasks.SelectMany(t => t.Result).ToList();

                    List<Task> configTasks = new List<Task>();

                    // Configure audio.
                    if (modelLayout.AudioConfigurations != null)
                    {
                        // Each audio configuration is converted against the target display array
                        // before it is applied.
                        configTasks.AddRange(modelLayout.AudioConfigurations.Select(audio => OnAudioConfigurationObjectAsync(tm, audio.ConvertFromDisplayArray(taggedRequest.DisplayArray))));
                    }

                    // Configure video.
                    if (modelLayout.StreamConfigurations != null)
                    {
                        configTasks.AddRange(modelLayout.StreamConfigurations.Select(stream => OnStreamConfigurationObjectAsync(tm, stream.ConvertFromDisplayArray(taggedRequest.DisplayArray))));
                    }

                    // Deserializing tm.JSON again gives a separate copy of the request as sent.
                    // Only its StreamConfigurations are taken from the processed request, so the
                    // ID fallback and list replacements made above are not part of the stored
                    // layout.
                    ApplyLayoutRequest taggedRequestApplied = null;
                    _rabbitHandler.Deserialize(tm.JSON, out taggedRequestApplied);
                    taggedRequestApplied.Layout.StreamConfigurations = taggedRequest.Layout.StreamConfigurations;
                    // Saving the last layout runs concurrently with the audio and stream
                    // configuration tasks.
                    configTasks.Add(this.configurationSender.SetLastLayoutOnDisplayArrayAsync(this.encryptedAuthToken, taggedRequest.DisplayArray.ID, taggedRequestApplied.Layout));

                    string jsonApplied;
                    _rabbitHandler.Serialize(taggedRequestApplied, out jsonApplied);
                    // The End trace is written before the configuration tasks have finished.
                    _rabbitHandler.Trace(TraceType.Debug, this.GetType().Name, "OnApplyLayoutRequest", "End " + jsonApplied);

                    // Any failed configuration or save task rethrows here and produces the ERROR
                    // response.
                    await Task.WhenAll(configTasks);
                }

                // Success response.
                var response = new ApplyLayoutResponse(Response.Statuses.SUCCESS, -1, null, null);
                // The -1 and null arguments are passed as given; only the status and the applied
                // layers are set here.
                response.ResponseResult = new ApplyLayoutResponse.Result() { LayersApplied = layersApplied };
                await _rabbitHandler.SendResponseAsync(response, tm);
            }
            catch (Exception e)
            {
                // Any exception is logged as fatal and its message returned with INTERNAL_ERROR.
                _rabbitHandler.TraceFatal(this.GetType().Name, "OnApplyLayoutRequest", e);

                // Error response.
                var response = new ApplyLayoutResponse(Response.Statuses.ERROR, -1, null, null);
                response.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, e.Message);
                await _rabbitHandler.SendResponseAsync(response, tm);
            }
        }

        /// <summary>
        /// devicesToLeave is enumerated unconditionally, while streamsToLeave and audioToLeave may
        /// be null and are then skipped.
        /// </summary>
        private async Task StopReceivingSourcesAsync(IEnumerable<DeviceArrayObject> devicesToLeave, IEnumerable<StreamConfigurationObject> streamsToLeave, IEnumerable<AudioConfigurationObject> audioToLeave)
        {
            var tasks = new List<Task>();
            if (streamsToLeave != null)
            {
                // The Icron device list is fetched once and shared by every per-stream lambda, and
                // only when there are streams to leave.
                var icronDevices = await icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest());

                // Pairing removals are gathered in a list local to each async lambda and awaited
                // there, so each per-stream task finishes only after its unpairing.
                tasks.AddRange(streamsToLeave.Select(async (streamToLeave) =>
                {
                    var pairingTasks = new List<Task>();
                    // Handle Icron devices.
                    if (streamToLeave.SourceType == StreamTypes.USB)
                    {
                        // The stream's Dest is used as the device ID for the RX lookup.
                        var getRXDevicesResponse = await this.configurationSender.GetDevicesByIDAsync(this.encryptedAuthToken, streamToLeave.Dest);
                        if (getRXDevicesResponse.IsSuccess)
                        {
                            foreach (var deviceRX in getRXDevicesResponse.Devices)
                            {
                                if (deviceRX.IsIcronChipPresent)
                                {
                                    // MAC addresses are compared after ToUpper on both sides, so
                                    // case differences do not prevent a match.
                                    var icronRX = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == deviceRX.Icron.MACAddress.ToUpper()).FirstOrDefault();
                                    if (icronRX != null)
                                    {
                                        // The RX unit's extended information lists the MAC
                                        // addresses it is currently paired with.
                                        var deviceRXExtendedInformationResponse = await icronRequestor.GetAllDevicesExtendedInformation(new DeviceExtendedInformationRequest(0, icronRX.IP));

                                        if (deviceRXExtendedInformationResponse != null && deviceRXExtendedInformationResponse.PairedMacAddress != null)
                                        {
                                            foreach (var mac in deviceRXExtendedInformationResponse.PairedMacAddress)
                                            {
                                                // Each paired MAC that belongs to a known Icron
                                                // device yields two removals: the RX drops the TX
                                                // MAC, and the TX drops the RX MAC.
                                                var icronTX = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == mac.ToUpper()).FirstOrDefault();
                                                if (icronTX != null)
                                                {
                                                    pairingTasks.Add(icronRequestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, mac, icronRX.IP)));

                                                    // Send unpair to TX at end to not break other client's RX-TX pairings
                                                    pairingTasks.Add(icronRequestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, icronRX.MacAddress, icronTX.IP)));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Handle IP devices.
                    else if (streamToLeave.SourceType == StreamTypes.NEWTEK_NDI_DISCOVER || streamToLeave.SourceType == StreamTypes.NEWTEK_NDI_DIRECT)
                    {
                        // NDI streams are stopped on the destination at their RX index; source
                        // types other than USB and the two NDI types need no stop here.
                        StopRequest stopRequest = new StopRequest(TargetGroups.NONE, streamToLeave.Dest, streamToLeave.SourceType, streamToLeave.IndexRX, false);
                        await this.singleCommandRequestor.Stop(stopRequest);
                    }

                    // Each per-stream task completes only after its pairing removals finish; for
                    // non-USB streams the list is empty.
                    await Task.WhenAll(pairingTasks);
                }));
            }

            // Unconfigure audio.
            if (audioToLeave != null)
            {
                tasks.AddRange(audioToLeave.Select(w =>
                {
                    // Each audio configuration leaves with its own destination groups, source type
                    // and RX index.
                    LeaveRequest leave = new LeaveRequest(w.Dest, w.DestinationGroups, w.SourceType, w.IndexRX);
                    return this.singleCommandRequestor.Leave(leave);
                }));
            }

            // Unconfigure display.
            tasks.AddRange(devicesToLeave.Select(w =>
            {
                // Unconfigure display.
                LeaveRequest leave = new LeaveRequest(w.DeviceID, TargetGroups.NONE, StreamTypes.HDMI, 0);
                // Every display device leaves as HDMI at index 0 with no target groups, whatever
                // it was showing.
                return this.singleCommandRequestor.Leave(leave);
            }));

            // Stream, audio and display tasks all run concurrently, with no ordering between
            // unpairing and display leave; any failure rethrows to the caller.
            await Task.WhenAll(tasks);
        }
    }
}
