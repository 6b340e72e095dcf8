/*
 * Drives multiview and fast-switch layout changes by sending per-device requests through
 * singleCommandRequestor and folding each batch of responses into a single success flag with
 * ProcessResponsesAsync. For multiview, TurnScalersOnAsync reads source device state, sizes and
 * starts scalers where a source's decoded video does not fit its window, and rewrites the windows'
 * stream indexes in place. CreateMultiviewLayoutAsync then builds the named layout, packs its
 * surfaces and places the windows. The leave and join helpers detach receivers from streams or
 * attach them by each window's IndexTX and IndexRX, so they must run after any scaler pass has set
 * those indexes.
 */
using Echo.MessageProcessor;
using Echo.Messages;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.Config;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator
    {
        /// <summary>
        /// Works per window, not per distinct source, so a source shown in several windows is
        /// checked once for each. Only the SetScaler batch and the stream starts decide the
        /// returned flag; the two source-property batches run but their results are ignored.
        /// </summary>
        private async Task<bool> TurnScalersOnAsync(TransportMessage tm, LayoutConfigurationObject layoutConfiguration)
        {
            // This is the configuration's own list, so the IndexTX and IndexRX changes below
            // persist in the windows that JoinReceiversAsync and the fast-switch layers later
            // read.
            List<MultiviewLayoutWindow> mayNeedToTurnOnScalar = layoutConfiguration.Windows;

            // One information request per window, duplicate sources included; each response may
            // carry several devices.
            var allDevices = await GetSettingsAsync(mayNeedToTurnOnScalar.Select(w => w.Source).ToList());
            // Failed lookups and devices in any state other than CONNECTED are dropped, so their
            // windows keep their indexes and get no scaler work.
            var mayNeedTurnON = allDevices.Where(x => x.IsSuccess).SelectMany(x => x.ResponseResult.Devices).Where(x => x.DeviceState == DeviceState.CONNECTED).ToList();

            var mustTurnOnScaler = new List<Tuple<DeviceObject, MultiviewLayoutWindow>>();
            var scalerStartRequests = new List<StartRequest>();

            foreach (var w in mayNeedToTurnOnScalar)
            {
                // The case-insensitive match takes the first device found; a window with no
                // matching device is skipped entirely.
                DeviceObject deviceObject = mayNeedTurnON.Where(x => x.DeviceID.ToLower() == w.Source.ToLower()).FirstOrDefault();

                if (deviceObject != null)
                {
                    // A scaler is needed when the decoder is not already producing exactly the
                    // window's size, or runs above 30 fps; a 1920x1080 source at 60 fps in a
                    // 960x540 window qualifies on both counts.
                    if (!HasHdmiDecoderVideo(deviceObject, w.DestWidth, w.DestHeight) || deviceObject.FPS > 30)
                    {
                        // Only the first window for this source is compared, using a
                        // case-insensitive ID match, so a second window of the same source with
                        // different dimensions never adds a scaler entry.
                        MultiviewLayoutWindow wind1 = mayNeedToTurnOnScalar.Where(x => string.Equals(x.Source, deviceObject.DeviceID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        // A scaler entry is added only when this window matches the first
                        // same-source window's size and the scaler is not already outputting that
                        // size.
                        if (wind1 != null && string.Equals(wind1.Source, deviceObject.DeviceID, StringComparison.OrdinalIgnoreCase) && wind1.DestWidth == w.DestWidth && wind1.DestHeight == w.DestHeight && !HasScalerVideo(deviceObject, w.DestWidth, w.DestHeight))
                        {
                            mustTurnOnScaler.Add(new Tuple<DeviceObject, MultiviewLayoutWindow>(deviceObject, w));
                        }
                        w.IndexTX = 1;
                        w.IndexRX = w.Surface;
                    }

                    // Runs for every matched device, not just those needing scaling; a start is
                    // queued unless an HDMI stream fed by a source of type "scaler" is already
                    // streaming.
                    if (deviceObject.Streams.Count(s => s.Type == StreamTypes.HDMI && s.Source != null && s.Source.RefType.ToLower() == "scaler" && s.Status.State == StreamState.STREAMING) == 0)
                    {
                        // Starts HDMI stream 1, matching the IndexTX assigned to scaled windows.
                        scalerStartRequests.Add(new StartRequest(TargetGroups.NONE, deviceObject.DeviceID, StreamTypes.HDMI, 1, null));
                    }
                }
            }

            //set scaler dimensions if needed
            var deviceAndDimensionsToSetScaler = mustTurnOnScaler.Select(x => new { x.Item1.DeviceID, x.Item2.DestWidth, x.Item2.DestHeight }).Distinct().ToList();


            // Distinct compares the anonymous type by value, so two windows with the same device
            // and size send one SetScaler request.
            bool scalerTurnOnSucceeded = await ProcessResponsesAsync(deviceAndDimensionsToSetScaler.Select(t =>
            {
                SetScalerRequest req = new SetScalerRequest(TargetGroups.NONE, t.DeviceID, t.DestWidth, t.DestHeight);
                return singleCommandRequestor.SetScalerRequest(req);
            }).ToList());

            // Devices above 30 fps without full-fps multiview and with the frame rate convertor
            // off get the scaler input source set to "1".
            await ProcessResponsesAsync(
                    mustTurnOnScaler.Where(x => !x.Item1.MultiViewFullFPS && x.Item1.FPS > 30 && !x.Item1.FrameRateConvertorOn).Select(t =>
                    {
                        SetPropertyRequest req = new SetPropertyRequest(TargetGroups.NONE, t.Item1.DeviceID, "nodes[SCALER:0].inputs[main:0].configuration.source.value", "1");
                        return singleCommandRequestor.SetProperty(req);
                    }).ToList());

            // Devices with both full-fps multiview and the frame rate convertor on get "0"; any
            // other combination is left unchanged.
            await ProcessResponsesAsync(
                    mustTurnOnScaler.Where(x => x.Item1.MultiViewFullFPS && x.Item1.FrameRateConvertorOn).Select(t =>
                    {
                        SetPropertyRequest req = new SetPropertyRequest(TargetGroups.NONE, t.Item1.DeviceID, "nodes[SCALER:0].inputs[main:0].configuration.source.value", "0");
                        return singleCommandRequestor.SetProperty(req);
                    }).ToList());

            // turn on scalers
            bool eploscSuccess = await StartSourcesAsync(scalerStartRequests);

            // Both steps are awaited before this point, so a failed scaler setup does not stop the
            // streams from being started.
            return scalerTurnOnSucceeded && eploscSuccess;
        }

        /// <summary>
        /// False when the decoder reports no status or no video details; otherwise width and height
        /// must both match exactly.
        /// </summary>
        bool HasHdmiDecoderVideo(DeviceObject deviceObject, int width, int height)
        {
            if (deviceObject.HDMIDecoderStatus == null || !deviceObject.HDMIDecoderStatus.HasVideoDetails)
            {
                return false;
            }

            return deviceObject.HDMIDecoderStatus.Video.Width == width && deviceObject.HDMIDecoderStatus.Video.Height == height;
        }

        /// <summary>
        /// Reports false when no scaler status exists, so such a device counts as needing its
        /// scaler set.
        /// </summary>
        bool HasScalerVideo(DeviceObject deviceObject, int width, int height)
        {
            if (deviceObject.ScalerStatus == null)
            {
                return false;
            }
            return deviceObject.ScalerStatus.Video.Width == width && deviceObject.ScalerStatus.Video.Height == height;
        }

        /// <summary>
        /// Sends all lookups at once and returns the responses in the same order as the IDs; if any
        /// request task faults, WhenAll rethrows here.
        /// </summary>
        private async Task<List<DeviceOrDeviceGroupInformationResponse>> GetSettingsAsync(List<string> sourceDeviceIDs)
        {
            var tasks = sourceDeviceIDs.Select(s =>
            {
                DeviceOrDeviceGroupInformationRequest req = new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE,
                                                                 s,
                                                                 InformationSubsets.device,
                                                                 0, 0);

                return singleCommandRequestor.GetDevices(req);

            }).ToList();

            await Task.WhenAll(tasks);

            // Every task has already completed, so reading Result does not block.
            return tasks.Select(t => t.Result).ToList();
        }


        /// <summary>
        /// The layout name comes from the first window's destination, so Windows must be non-empty:
        /// FirstOrDefault returns null on an empty list and Dest then throws.
        /// </summary>
        private async Task<bool> CreateMultiviewLayoutAsync(TransportMessage tm, LayoutConfigurationObject layoutConfiguration)
        {
            layoutConfiguration.Name = Helpers.GenerateMultiviewLayoutNameFromDeviceID((layoutConfiguration.Windows).FirstOrDefault().Dest);

            LayoutCreateRequest layoutCreate = new LayoutCreateRequest(layoutConfiguration.Name,
                                                                       layoutConfiguration.Width,
                                                                       layoutConfiguration.Height);

            Response response = await singleCommandRequestor.CreateLayout(tm, layoutCreate);

            if (response == null || response.Status == Response.Statuses.ERROR)
            {
                return false;
            }

            // Unless go-to-black is disabled, a full-canvas window is set twice, receivers are
            // pointed at the layout, and the layout is created again; only the second window
            // call's response is checked.
            if (!_globalSettings.MultiViewDisableGoToBlack)
            {
                LayoutWindowRequest backgroundwindow = new LayoutWindowRequest(layoutConfiguration.Name, 0, 0, 0, layoutConfiguration.Width, layoutConfiguration.Height, null, null, 0);

                response = await singleCommandRequestor.SetLayoutWindow(backgroundwindow);

                backgroundwindow = new LayoutWindowRequest(layoutConfiguration.Name, 0, 0, 0, layoutConfiguration.Width, layoutConfiguration.Height, null, null, null, true);

                response = await singleCommandRequestor.SetLayoutWindow(backgroundwindow);

                if (response == null || response.Status == Response.Statuses.ERROR)
                {
                    return false;
                }

                if (!await SetReceiversToMultiviewAsync(tm, layoutConfiguration))
                {
                    return false;
                }

                response = await singleCommandRequestor.CreateLayout(tm, layoutCreate);

                if (response == null || response.Status == Response.Statuses.ERROR)
                {
                    return false;
                }
            }
            // Surfaces are packed left to right in rows, with a 32-pixel gap and FindClosestNumber
            // alignment before each one after the first.
            int maxWidth = 10880;
            int currentHorizontalPosition = 0;
            int currentVeritcalPosition = 0;

            // Each row advances by the tallest window, so windows of heights 1080 and 540 give
            // rows 1080 apart.
            int largestHeight = layoutConfiguration.Windows.Max(x => x.DestHeight);
            foreach (var window in layoutConfiguration.Windows)
            {
                if (currentHorizontalPosition > 0)
                {
                    currentHorizontalPosition = currentHorizontalPosition + 32;
                    currentHorizontalPosition = Helpers.FindClosestNumber(currentHorizontalPosition, 32);
                }
                int tmpWidth = Helpers.FindClosestNumber(window.DestWidth, 32);



                LayoutSurfaceRequest layoutSurface = new LayoutSurfaceRequest(layoutConfiguration.Name, window.Surface, currentHorizontalPosition, currentVeritcalPosition, tmpWidth, window.DestHeight, false);
                
                // Surface responses are not checked, so a failed surface does not change the
                // returned flag.
                await singleCommandRequestor.SetLayoutSurface(layoutSurface);

                currentHorizontalPosition = currentHorizontalPosition + tmpWidth;

                // The wrap test runs after placement, so the surface that crosses 10880 stays in
                // the current row and only the next one starts a new row.
                if (currentHorizontalPosition > maxWidth)
                {
                    currentHorizontalPosition = 0;
                    currentVeritcalPosition = currentVeritcalPosition + largestHeight;
                }
            }

            // Windows are placed by their own DestLeft and DestTop rather than the packed surface
            // positions, each bound to its surface number.
            return await ProcessResponsesAsync(layoutConfiguration.Windows.Select(w =>
            {
                LayoutWindowRequest req = new LayoutWindowRequest(layoutConfiguration.Name,
                                                                  w.ZIndex,
                                                                  w.DestLeft,
                                                                  w.DestTop,
                                                                  w.DestWidth,
                                                                  w.DestHeight,
                                                                  null,
                                                                  null,
                                                                  w.Surface);

                return singleCommandRequestor.SetLayoutWindow(req);
            }).ToList());
        }

        /// <summary>
        /// Sends one SetMultiview per distinct destination, carrying the layout name and the
        /// configuration's FPS.
        /// </summary>
        private Task<bool> SetReceiversToMultiviewAsync(TransportMessage tm, LayoutConfigurationObject layoutConfiguration)
        {
            return ProcessResponsesAsync(layoutConfiguration.Windows.GroupBy(w => new { w.Dest })
                                                                    .Select(g =>
                                                                    {
                                                                        SetMultiviewRequest w = new SetMultiviewRequest(layoutConfiguration.DestinationGroups,
                                                                                                                        g.Key.Dest,
                                                                                                                        layoutConfiguration.Name,
                                                                                                                        new Messages.Requests.VideoFormatArguments.VideoFormatArg()
                                                                                                                        {
                                                                                                                            Fps = layoutConfiguration.FPS
                                                                                                                        });
                                                                        return singleCommandRequestor.SetMultiview(w);
                                                                    })
                                                                    .ToList());
        }

        /// <summary>
        /// Applies fast switch layout.
        /// </summary>
        /// <param name="tm">The transport message.</param>
        /// <param name="layoutConfiguration">The layout configuration.</param>
        /// <param name="rx_devices">The receiver devices.</param>
        /// <returns>List of layers.</returns>
        private async Task<List<Layer>> OnApplyFastSwitchLayoutRequestAsync(TransportMessage tm, LayoutConfigurationObject layoutConfiguration, List<DeviceObject> rx_devices)
        {
            // Layers are taken from the windows' current IndexTX before any request is sent.
            List<Layer> layers = new List<Layer>(
                layoutConfiguration.Windows.Select(w => new Layer(w.Dest, w.Surface, w.Source, w.IndexTX)).ToList());

            // Genlock scaling and joins run concurrently; their success flags are discarded and
            // the layers are returned either way.
            await Task.WhenAll(new List<Task<bool>>() { 
                SetReceiversToFastSwitchGenlockScalingAsync(tm, layoutConfiguration),
                JoinReceiversAsync(tm, layoutConfiguration)});

            return layers;
        }

        /// <summary>
        /// Null or empty input counts as success without any request; otherwise each receiver's
        /// streaming HDMI subscriptions are left.
        /// </summary>
        private async Task<bool> LeaveTransmittersAsync(List<string> receivers)
        {
            if (receivers == null || receivers.Count() == 0)
            {
                return true;
            }

            var settings = await GetSettingsAsync(receivers);

            var requests = new List<LeaveRequest>();

            foreach (var r in settings)
            {
                if (r.IsSuccess)
                {
                    // Only the first device of a successful response is used; failed or empty
                    // responses add no leave request.
                    if (r.ResponseResult.Devices != null && r.ResponseResult.Devices.Count > 0)
                    {
                        if (r.ResponseResult.Devices[0] != null)
                        {
                            DeviceObject device = r.ResponseResult.Devices[0];

                            var subscriptions = device.Subscriptions.Where(
                                s => s.Type == StreamTypes.HDMI && s.Status.State == StreamState.STREAMING
                                ).ToList();

                            subscriptions.ForEach(s => requests.Add(new LeaveRequest(device.DeviceID, TargetGroups.NONE, s.Type, s.Index)));
                        }
                    }
                }
            }
            return await ProcessResponsesAsync(requests.Select(r => singleCommandRequestor.Leave(r)).ToList());
        }

        /// <summary>
        /// Only the window in Item4 is used: each leave targets its destination and type at its
        /// surface index.
        /// </summary>
        private Task<bool> LeaveSurfacesAsync(List<Tuple<string, VICParameters, bool, MultiviewLayoutWindow>> receivers)
        {
            if (receivers == null || receivers.Count() == 0)
            {
                return Task.FromResult(true);
            }

            return ProcessResponsesAsync(receivers.Select(r => singleCommandRequestor.Leave(new LeaveRequest(r.Item4.Dest, TargetGroups.NONE, r.Item4.DestType, r.Item4.Surface))).ToList());
        }

        private Task<bool> JoinReceiversAsync(TransportMessage tm, LayoutConfigurationObject layoutConfiguration)
        {
            // Windows identical in these five fields collapse into one join, for example two
            // windows showing the same source on the same receiver index.
            var joinRequests = layoutConfiguration.Windows.Select(x => new { x.Source, x.SourceType, x.IndexTX, x.Dest, x.IndexRX }).Distinct().ToList();
            return ProcessResponsesAsync(joinRequests.Select(w =>
            {
                // Joins always use the HDMI stream type, taking the source's IndexTX to the
                // receiver's IndexRX.
                JoinRequest req = new JoinRequest(w.Source,
                                                  w.SourceType,
                                                  w.IndexTX,
                                                  w.Dest,
                                                  TargetGroups.NONE,
                                                  StreamTypes.HDMI,
                                                  w.IndexRX,
                                                  null,
                                                  null);

                return singleCommandRequestor.Join(req);
            }).ToList());
        }
    }
}
