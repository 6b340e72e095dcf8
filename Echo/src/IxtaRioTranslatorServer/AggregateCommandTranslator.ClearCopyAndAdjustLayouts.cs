/*
 * Handles aggregate requests that arrive as transport messages: clearing windows on display arrays
 * and copying one device's settings and EDID to other devices, and it also rewrites layout
 * requests before they are applied. Each handler deserializes the JSON payload through
 * _rabbitHandler, fans out per-device requests, waits for all of them and sends back one SUCCESS
 * or ERROR response. A settings copy writes properties first and EDIDs only when the property step
 * succeeded. The layout helpers change the ApplyLayoutRequest or wall layouts in place: bezel
 * compensation shrinks and shifts wall windows, USB pairing keeps one pairing per destination and
 * source, and single-window walls become fast-switch layouts.
 */
using Echo.IxtaRio.Requestor;
using Echo.Configuration;
using Echo.Extensions;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Config;
using Echo.Messages.Config.Responses;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Utilities;
using RabbitMQ.Client.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator
    {
        /// <summary>
        /// Every requested window becomes a tuple of destination, the display array's VIC
        /// parameters, a multiview flag and the multiview window; fast-switch and wall windows are
        /// flagged false with no window, multiview windows true with theirs, and Union drops tuples
        /// that compare equal.
        /// </summary>
        private async Task OnClearWindowsAsync(TransportMessage tm)
        {
            _rabbitHandler.Deserialize(tm.JSON, out ClearWindowsRequest request);

            var windowsToClear = request.WindowsToClear.SelectMany(item => DeriveWindowsFastSwitch(item.DisplayArray, item.FastswitchWindows).Select(w => new Tuple<string, VICParameters, bool, MultiviewLayoutWindow>(w.Dest, item.DisplayArray.VICParameter, false, null)))
                .Union(request.WindowsToClear.SelectMany(item => DeriveWindowsWall(item.DisplayArray, item.WallWindows).Select(w => new Tuple<string, VICParameters, bool, MultiviewLayoutWindow>(w.Dest, item.DisplayArray.VICParameter, false, null))))
                .Union(request.WindowsToClear.SelectMany(item => DeriveWindowsMultiview(item.DisplayArray, item.MultiviewWindows).Select(w => new Tuple<string, VICParameters, bool, MultiviewLayoutWindow>(w.Dest, item.DisplayArray.VICParameter, true, w))))
                .ToList();

            // The three steps run concurrently: non-multiview destinations, deduplicated by
            // GroupBy, leave their transmitters; multiview entries go to LeaveSurfacesAsync;
            // non-multiview destinations are restored to their VIC parameters without
            // deduplication.
            var tasks = new List<Task<bool>>()
            {
                LeaveTransmittersAsync(windowsToClear.Where(rcv => !rcv.Item3).Select(t => t.Item1).GroupBy(t => t).Select(t => t.Key).ToList()),
                LeaveSurfacesAsync(windowsToClear.Where(rcv => rcv.Item3).Select(t => t).ToList()),
                RestoreReceiversToVicParametersAsync(windowsToClear.Where(rcv => !rcv.Item3).Select(s => new Tuple<string, VICParameters>(s.Item1, s.Item2)).ToList())
            };

            await Task.WhenAll(tasks);

            // One failed step is enough to make the whole reply ERROR.
            var overallResult = tasks.All(t => t.Result);
            var response = new Response(overallResult ? Response.Statuses.SUCCESS : Response.Statuses.ERROR, -1);
            await _rabbitHandler.SendResponseAsync(response, tm);
        }

        /// <summary>
        /// The response starts as ERROR and becomes SUCCESS only when both the property copy and
        /// the EDID copy report success; the EDID step is skipped once properties fail.
        /// </summary>
        private async Task OnCopySettingsFromSourceRequestAsync(TransportMessage tm)
        {
            _rabbitHandler.Deserialize(tm.JSON, out CopySettingsFromSourceRequest request);

            // Settings are requested for the source alone, and only the first returned response is
            // passed on.
            var responses = await GetSettingsAsync(new List<string> { request.SourceDeviceID });
            var response = new Response(Response.Statuses.ERROR, -1);

            var success = await SetPropertiesAsync(request, responses.First());

            if (success)
            {
                success = await SetEDIDsAsync(request);
            }

            if (success)
            {
                response.Status = Response.Statuses.SUCCESS;
            }
            await _rabbitHandler.SendResponseAsync(response, tm);
        }

        private async Task<bool> SetPropertiesAsync(CopySettingsFromSourceRequest r, DeviceOrDeviceGroupInformationResponse sourceSettings)
        {
            List<SetPropertyRequest> propertyRequests = null;
            // The source's own settings are used when the request carries no Device or the
            // destinations do not include the source, provided settings came back; device names in
            // those settings are set to empty before they are converted to property requests.
            if ((r.Device == null || !r.DestinationDeviceIDs.Contains(r.SourceDeviceID)) && sourceSettings != null)
            {
                sourceSettings.ResponseResult.Devices.ForEach(d => d.Configuration.DeviceName = string.Empty);
                propertyRequests = messageSerializerDeserializerIxtaRio.DeserializeConfigurableProperties(sourceSettings);
            }
            else
            {
                var destResponse = await GetSettingsAsync(new List<string> { r.Device.DeviceID });
                // The destination's current state is read, and the first successful response's
                // first CONNECTED device is chosen; it is null when none qualifies.
                var destDevice = destResponse.Where(x => x.IsSuccess).SelectMany(x => x.ResponseResult.Devices).Where(x => x.DeviceState == DeviceState.CONNECTED).FirstOrDefault();

                if (r.Device != null)
                {
                    try
                    {
                        // Scrubbing compares the requested Device with the destination device; an
                        // exception is only traced, so the unscrubbed Device is still converted
                        // and sent.
                        r.Device.ScrubForPropertyDifference(destDevice);
                    }
                    catch (Exception ex)
                    {
                        _rabbitHandler.TraceError(GetType().Name, "SetPropertiesAsync:ScrubForPropertyDifference", ex);
                    }
                }

                propertyRequests = messageSerializerDeserializerIxtaRio.DeserializeConfigurableProperties(r.Device);
            }
            // Every property is sent to every destination, so 3 destinations and 5 properties give
            // 15 SetProperty calls, all with TargetGroups.NONE, combined into one result by
            // ProcessResponsesAsync.
            return await this.ProcessResponsesAsync(r.DestinationDeviceIDs.SelectMany(destID => propertyRequests.Select(pr =>
            {
                var req = new SetPropertyRequest(TargetGroups.NONE, destID, pr.Key, pr.Value);
                return singleCommandRequestor.SetProperty(req);
            })).ToList());
        }

        private async Task<bool> SetEDIDsAsync(CopySettingsFromSourceRequest r)
        {
            var req = new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE, r.SourceDeviceID, InformationSubsets.edid);
            // Only the EDID subset of the source is requested; a non-SUCCESS status fails the
            // copy.
            var response = await singleCommandRequestor.GetEDID(req);
            if (response.Status != Response.Statuses.SUCCESS)
            {
                return false;
            }

            return await SetEDIDsAsync(r, response.ResponseResult.Devices[0]);
        }

        /// <summary>
        /// Nothing is copied, yet true is returned, when the source is a receiver, has no HDMI
        /// decoder node or holds an empty EDID; otherwise the source's EDID hex string is sent to
        /// each destination.
        /// </summary>
        private Task<bool> SetEDIDsAsync(CopySettingsFromSourceRequest r, DeviceObject device)
        {
            if (device.IsReceiver)
            {
                return Task.FromResult(true);
            }

            var nodeObject = device.Nodes.Where(n => n.Type == NodeType.HDMI_DECODER).FirstOrDefault();
            if (nodeObject == null)
            {
                return Task.FromResult(true);
            }

            // The cast relies on HDMI_DECODER nodes carrying an HdmiDecoderNodeConfig.
            var hdmiConfig = (HdmiDecoderNodeConfig)nodeObject.Configuration;

            string edidHexData = hdmiConfig.Edid;

            if (string.IsNullOrEmpty(edidHexData))
            {
                return Task.FromResult(true);
            }

            return this.ProcessResponsesAsync(r.DestinationDeviceIDs.Select(destID =>
            {
                var req = new SetEDIDRequest(TargetGroups.NONE, destID, edidHexData);
                return singleCommandRequestor.SetEDID(req);
            }).ToList());
        }

        /// <summary>
        /// Adjusts window locations for bezel compensation.  Prior to 2016 we "removed" bezel pixels, which simply
        /// made the windows smaller (e.g. to compensate for 20 pixels of bezel on one side the window width was reduced by 20).
        /// Since wall layouts can have more than two windows, we check to see if the window is:  
        ///     (a) the only window
        ///     (b) the leftmost and rightmost window on the top
        ///     (c) the leftmost or rightmost widow on the top
        ///     (d) the center top window
        ///     etc.
        /// </summary>
        private void HandleBezelComp(DisplayArrayConfigurationObject displayArray, List<LayoutConfigurationObject> wallLayouts)
        {
            if (displayArray == null || wallLayouts == null)
            {
                return;
            }

            // With every spacing zero no window changes.
            if (displayArray.BezelBottomSpacing == 0 &&
                displayArray.BezelLeftSpacing == 0 &&
                displayArray.BezelRightSpacing == 0 &&
                displayArray.BezelTopSpacing == 0)
            {
                return;
            }
            // Odd spacings are rounded up to even and written back to the display array, so the
            // caller keeps the rounded values: 7 becomes 8, while 10 stays 10.
            displayArray.BezelBottomSpacing = displayArray.BezelBottomSpacing % 2 == 0 ? displayArray.BezelBottomSpacing : displayArray.BezelBottomSpacing + 1;
            displayArray.BezelLeftSpacing = displayArray.BezelLeftSpacing % 2 == 0 ? displayArray.BezelLeftSpacing : displayArray.BezelLeftSpacing + 1;
            displayArray.BezelRightSpacing = displayArray.BezelRightSpacing % 2 == 0 ? displayArray.BezelRightSpacing : displayArray.BezelRightSpacing + 1;
            displayArray.BezelTopSpacing = displayArray.BezelTopSpacing % 2 == 0 ? displayArray.BezelTopSpacing : displayArray.BezelTopSpacing + 1;

            foreach (var wallLayout in wallLayouts)
            {
                // The layout's outer columns and rows come from the smallest and largest indexes
                // among its windows; a window counts as an edge only when its index equals one of
                // these.
                var columnLeft = wallLayout.Windows.Min(x => x.Column).Value;
                var columnRight = wallLayout.Windows.Max(x => x.Column).Value;
                var rowTop = wallLayout.Windows.Min(x => x.Row).Value;
                var rowBottom = wallLayout.Windows.Max(x => x.Row).Value;

                foreach (var window in wallLayout.Windows)
                {
                    // Width
                    if (window.Column == columnLeft && window.Column == columnRight) { } // Do nothing
                    else if (window.Column == columnLeft)
                    {
                        // The leftmost column gives up only its right spacing and keeps its
                        // position: with right spacing 6, a width of 1920 becomes 1914.
                        window.Width -= displayArray.BezelRightSpacing;
                    }
                    else if (window.Column == columnRight)
                    {
                        // The rightmost column gives up its left spacing and is moved right by the
                        // same amount, so with left spacing 8 a window at Left 1920 and width 1920
                        // ends at Left 1928 and width 1912.
                        window.Width -= displayArray.BezelLeftSpacing;
                        window.Left += displayArray.BezelLeftSpacing;
                    }
                    else
                    {
                        // A middle column loses both spacings and is shifted right by its left
                        // spacing. With left 10 and right 10, Width drops by 20 and Left grows by
                        // 10.
                        window.Width -= displayArray.BezelRightSpacing + displayArray.BezelLeftSpacing;
                        window.Left += displayArray.BezelLeftSpacing;
                    }

                    // Height
                    if (window.Row == rowTop && window.Row == rowBottom)
                    { } // Do nothing
                    else if (window.Row == rowTop)
                    {
                        // Rows follow the column rules vertically: the top row loses only its
                        // bottom spacing, the bottom row loses its top spacing and moves down, and
                        // a single row is untouched.
                        window.Height -= displayArray.BezelBottomSpacing;
                    }
                    else if (window.Row == rowBottom)
                    {
                        window.Height -= displayArray.BezelTopSpacing;
                        window.Top += displayArray.BezelTopSpacing;
                    }
                    else
                    {
                        // A middle row loses both spacings and moves down by its top spacing, so
                        // top 4 and bottom 4 cut Height by 8 and raise Top by 4.
                        window.Height -= displayArray.BezelTopSpacing + displayArray.BezelBottomSpacing;
                        window.Top += displayArray.BezelTopSpacing;
                    }
                }
            }
        }

        private void HandleUSBLastPairing(ApplyLayoutRequest request)
        {
            // Pairing is trimmed only outside simultaneous-user mode and only when the layout has
            // stream configurations.
            if (!_simultaneousUserMode && request.Layout.StreamConfigurations != null)
            {
                var tmpStreams = new List<StreamConfigurationObject>();
                request.Layout.StreamConfigurations.Where(z => z.SourceType == StreamTypes.USB).ForEach(x => tmpStreams.Add(x.ConvertFromDisplayArray(request.DisplayArray)));
                var finalStreams = new List<StreamConfigurationObject>();
                // Walking from the end keeps later pairings, and a stream survives only when
                // neither its Dest nor its Source is already kept; for A to 1, B to 1, A to 2 in
                // that order, A to 2 and B to 1 remain and A to 1 is dropped.
                for (var i = tmpStreams.Count - 1; i >= 0; i--)
                {
                    if (!finalStreams.Any(x => x.Dest == tmpStreams[i].Dest) &&
                        !finalStreams.Any(x => x.Source == tmpStreams[i].Source))
                    {
                        finalStreams.Add(tmpStreams[i]);
                    }
                }
                // Non-USB streams stay where they were, while the surviving USB streams are
                // converted back and appended in reverse of their original order.
                request.Layout.StreamConfigurations.RemoveAll(x => x.SourceType == StreamTypes.USB);
                request.Layout.StreamConfigurations.AddRange(finalStreams.Select(x => x.ConvertToDisplayArray(request.DisplayArray)));
            }
        }

        private void HandleSingleWindowWall(ApplyLayoutRequest request)
        {
            if (request.Layout.WallLayouts.Count > 0)
            {
                // Connected devices are fetched once and shared by every wall in the loop.
                GetAllDevicesResponse result = configurationSender.GetConnectedDevices(encryptedAuthToken);
                // Walking the walls from the end lets RemoveAt drop the current wall without
                // shifting any wall not yet visited.
                for (int wallIndex = request.Layout.WallLayouts.Count - 1; wallIndex >= 0; wallIndex--)
                {
                    LayoutConfigurationObject wall = request.Layout.WallLayouts[wallIndex];
                    if (wall.Windows.Count > 1)
                    {
                        string deviceId = wall.Windows.FirstOrDefault()?.Source;
                        if (deviceId != null)
                        {
                            // A multi-window wall takes the frame rate of the device matching its
                            // first window's source, compared case-insensitively, and only when
                            // that rate is positive.
                            DeviceObject device = result.Devices.Where(x => x.DeviceID.ToLower() == deviceId.ToLower()).FirstOrDefault();
                            if (device != null && device.FPS > 0)
                            {
                                wall.FPS = device.FPS;
                            }
                        }
                    }
                    else if (wall.Windows.Count == 1)
                    {
                        // A single-window wall is cloned through JSON, switched to FASTSWITCH with
                        // its window filling the whole output (top and left 0, height and width
                        // 100), added to the fast-switch layouts and removed from the walls; walls
                        // with no windows stay unchanged.
                        LayoutConfigurationObject fs = request.Layout.WallLayouts[wallIndex].CloneJson();
                        fs.OutputMode = OutputMode.FASTSWITCH;
                        MultiviewLayoutWindow window = fs.Windows.FirstOrDefault();
                        window.DestTopPctg = 0;
                        window.DestLeftPctg = 0;
                        window.DestHeightPctg = 100;
                        window.DestWidthPctg = 100;
                        request.Layout.FastSwitchLayouts.Add(fs);
                        request.Layout.WallLayouts.RemoveAt(wallIndex);
                    }
                }
            }
        }
    }
}
