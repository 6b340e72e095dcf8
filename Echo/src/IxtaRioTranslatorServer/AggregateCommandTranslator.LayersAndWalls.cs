/*
 * Turns layout, audio and stream configuration objects into device requests for receivers (RX) and
 * transmitters (TX), and computes how windows map onto receivers. DeriveWindowsWall splits the
 * first window of a list across a grid of receivers, and DeriveWindowsFastSwitch pins each window
 * to the receiver at its row and column. OnLayoutConfigurationObjectAsync picks the fast switch,
 * multiview or wall handler from OutputMode. The wall path sends one video wall request per window
 * and joins receivers only if all of them succeed. The multiview path runs leave, layout creation,
 * scalers, multiview mode and join in that order. The ProcessResponses overloads reduce a list of
 * responses to one success flag.
 */
using Echo.IxtaRio.Requestor;
using Echo.Messages;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.Config;
using Echo.Messages.Enums;
using Echo.Messages.GlobalSettings;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator
    {
        /// <summary>
        /// Only the first window is used. Its percentage size is turned into pixels, the receivers
        /// it covers are chosen, and one window is built per covered receiver. Each new window
        /// holds the part of the full window that falls on that receiver, in both source and
        /// receiver-local coordinates. The first window is changed in place, because its DestWidth
        /// and DestHeight are overwritten.
        /// </summary>
        private List<Messages.MultiviewLayoutWindow> DeriveWindowsWall(DisplayArrayConfigurationObject displayArray,
                                                                       List<Messages.MultiviewLayoutWindow> windows)
        {
            var modifiedWindows = new List<Messages.MultiviewLayoutWindow>();
            if (windows == null)
                return modifiedWindows;

            var receivers = displayArray.Devices;
            var vicParms = displayArray.VICParameter;
            var fullWindow = windows.FirstOrDefault();
            if (fullWindow == null)
                return modifiedWindows;

            // The percentages are relative to one receiver's VIC frame. For example, with Width
            // 1920 and DestWidthPctg 200 this gives 200 * 1920 * 0.01 = 3840 pixels.
            fullWindow.DestWidth = (int)(fullWindow.DestWidthPctg * vicParms.Width * 0.01);
            fullWindow.DestHeight = (int)(fullWindow.DestHeightPctg * vicParms.Height * 0.01);

            // The number of receiver columns and rows the window spans. For example, 3840 / 1920
            // gives 2 columns, and 1080 / 1080 gives 1 row. A zero percentage gives 0 columns or
            // rows, so no receiver matches and an empty list is returned before any division by
            // DestWidth or DestHeight.
            int colsNeededForWindowDisplay = (int)System.Math.Ceiling((double)fullWindow.DestWidth / vicParms.Width);
            int rowsNeededForWindowDisplay = (int)System.Math.Ceiling((double)fullWindow.DestHeight / vicParms.Height);

            // Keeps the receivers in the block that starts at the window's Row and Column and
            // spans the computed rows and columns, ordered row by row.
            var receiversWallSubset = receivers
                .OrderBy(r => r.Row)
                .ThenBy(r => r.Column)
                .Where(r => r.Row >= fullWindow.Row && r.Row < (fullWindow.Row + rowsNeededForWindowDisplay)
                                        && r.Column >= fullWindow.Column && r.Column < (fullWindow.Column + colsNeededForWindowDisplay));

            if (receiversWallSubset == null || receiversWallSubset.Count() == 0)
                return modifiedWindows;

            // The top-left receiver of the block is the origin of the wall's pixel space. Each
            // receiver's offset is measured from this origin in whole VIC frames.
            int? minRow = receiversWallSubset.Select(r => r.Row).Min();
            if (!minRow.HasValue)
                return modifiedWindows;

            int? minCol = receiversWallSubset.Select(r => r.Column).Min();
            if (!minCol.HasValue)
                return modifiedWindows;

            return receiversWallSubset.OrderBy(r => r.Row)
                                      .ThenBy(r => r.Column)
                                      .Select(r =>
                                      {
                                          // The receiver's own rectangle in wall pixels. For
                                          // example, the receiver one column right of minCol
                                          // starts at DestLeft 1920 and is 1920x1080.
                                          int DestLeft = (r.Column - minCol.Value) * vicParms.Width;
                                          int DestTop = (r.Row - minRow.Value) * vicParms.Height;
                                          int DestWidth = vicParms.Width;
                                          int DestHeight = vicParms.Height;

                                          // get the intersecting rectangle of the destination full window and the receiver rectangle
                                          var intersection = RectangleOperations.Intersect(
                                              new System.Tuple<int, int, int, int>(DestLeft, DestTop, DestWidth, DestHeight),
                                              new System.Tuple<int, int, int, int>(fullWindow.DestLeft, fullWindow.DestTop, fullWindow.DestWidth, fullWindow.DestHeight)
                                          );

                                          // the destination rectangle dimensions/positions for the receiver
                                          int newDestTop = intersection.Item2;
                                          // Intersect takes and returns (left, top, width,
                                          // height), as the item order used here shows.
                                          int newDestLeft = intersection.Item1;
                                          int newDestWidth = intersection.Item3;
                                          int newDestHeight = intersection.Item4;

                                          // determine the window position/dimension ratios from the full window position/dimension ratio
                                          int Top = fullWindow.Top + (int)((double)(newDestTop - fullWindow.DestTop) / fullWindow.DestHeight * fullWindow.Height);
                                          int Left = fullWindow.Left + (int)((double)(newDestLeft - fullWindow.DestLeft) / fullWindow.DestWidth * fullWindow.Width);
                                          int Width = (int)((double)newDestWidth / fullWindow.DestWidth * fullWindow.Width);
                                          int Height = (int)((double)newDestHeight / fullWindow.DestHeight * fullWindow.Height);

                                          // determine relative destination rectangle dimensions/positions according to the receiver's rectangle
                                          newDestTop -= DestTop;
                                          newDestLeft -= DestLeft;

                                          // Source, transmitter index, destination type and RX
                                          // index come from the full window. Device ID, row and
                                          // column come from the receiver this window is built
                                          // for.
                                          return new Messages.MultiviewLayoutWindow(Top, Left, Width, Height, 0, 0, fullWindow.Source, fullWindow.SourceType, fullWindow.IndexTX, r.DeviceID, r.Row, r.Column, fullWindow.DestType, fullWindow.IndexRX)
                                          {
                                              DestTop = newDestTop,
                                              DestLeft = newDestLeft,
                                              DestWidth = newDestWidth,
                                              DestHeight = newDestHeight
                                          };
                                      })
                                      .ToList();
        }

        #region FastSwitch


        /// <summary>
        /// Runs the per-window overload below on every layout and assigns the result to that
        /// layout's Windows. The l and receivers locals take no part in the result.
        /// </summary>
        private void DeriveWindowsFastSwitch(DisplayArrayConfigurationObject displayArray,
                                             DisplayArrayLayoutObject l,
                                             List<LayoutConfigurationObject> fastSwitchLayouts)
        {
            var receivers = displayArray.Devices;

            fastSwitchLayouts = fastSwitchLayouts.Select(ml =>
            {
                ml.Windows = DeriveWindowsFastSwitch(displayArray, ml.Windows);
                return ml;
            }).ToList();
        }

        /// <summary> 
        /// Derives fast switch window settings according to the VIC parameters and device layout.
        /// </summary>
        /// <param name="displayArray">Display array holding the receivers and the VIC parameters.</param>
        /// <param name="windows">Windows to be mapped onto the receivers.</param>
        /// <returns>Window settings to be executed on derived receivers.</returns>
        private List<Messages.MultiviewLayoutWindow> DeriveWindowsFastSwitch(DisplayArrayConfigurationObject displayArray,
                                                                             List<Messages.MultiviewLayoutWindow> windows)
        {
            // A null list gives an empty list. A window with no receiver at its row and column is
            // left out of the result.
            if (windows == null)
                return new List<Messages.MultiviewLayoutWindow>();

            var receivers = displayArray.Devices;

            var modifiedWindows = new List<Messages.MultiviewLayoutWindow>();

            foreach (var w in windows)
            {
                // Matches the receiver by grid position only. If several receivers share a
                // position, the first one in Devices wins.
                var r = receivers.Where(x => x.Row == w.Row && x.Column == w.Column).FirstOrDefault();
                if (r != null)
                {
                    var vicParms = displayArray.VICParameter;

                    // The window object itself is changed, not copied. It is bound to the receiver
                    // and fills the receiver's whole VIC frame from the origin.
                    w.Dest = r.DeviceID;
                    w.DestTop = 0;
                    w.DestLeft = 0;
                    w.DestWidth = vicParms.Width;
                    w.DestHeight = vicParms.Height;

                    modifiedWindows.Add(w);
                }
            }

            return modifiedWindows;
        }

        #endregion

        /// <summary>
        /// When a layout configuration is provided...
        /// </summary>
        private async Task<List<Messages.Aggregate.Responses.Layer>> OnLayoutConfigurationObjectAsync(MessageProcessor.TransportMessage tm, LayoutConfigurationObject layoutConfiguration, List<DeviceObject> rx_devices)
        {
            var layers = new List<Messages.Aggregate.Responses.Layer>();

            // A null configuration is answered with a PARSE_FAILED error on the message's reply
            // queue, using its correlation ID. No layers are returned in that case.
            if (layoutConfiguration == null)
            {
                await this._rabbitHandler.SendResponseAsync<Response>("{\"status\":\"ERROR\",\"request_id\":null,\"result\":null,\"error\":{\"Error\":\"PARSE_FAILED\",\"Message\":\"Unable to serialize or deserialize RabbitMQ message\"}}",
                                                                 tm.ReplyTo,
                                                                 tm.CorrelationID);
            }
            else
            {
                // All three fast switch modes share one handler. Any OutputMode not named in this
                // chain falls through to the empty list below.
                if ((layoutConfiguration.OutputMode == OutputMode.FASTSWITCH) ||
                    (layoutConfiguration.OutputMode == OutputMode.MultiViewFastSwitching) ||
                    (layoutConfiguration.OutputMode == OutputMode.WallFastSwitching))
                {
                    return await OnApplyFastSwitchLayoutRequestAsync(tm, layoutConfiguration, rx_devices);
                }
                else if (layoutConfiguration.OutputMode == OutputMode.MULTIVIEW)
                {
                    return await OnApplyMultiviewLayoutRequestAsync(tm, layoutConfiguration);
                }
                else if (layoutConfiguration.OutputMode == OutputMode.WALL)
                {
                    return await OnApplyWallLayoutRequestAsync(tm, layoutConfiguration, rx_devices);
                }
            }

            return new List<Messages.Aggregate.Responses.Layer>();
        }

        /// <summary>
        /// When an audio configuration is provided...
        /// </summary>
        private Task OnAudioConfigurationObjectAsync(MessageProcessor.TransportMessage tm, AudioConfigurationObject audioConfiguration)
        {
            // Same PARSE_FAILED reply as for a null layout configuration. The returned task is the
            // send itself.
            if (audioConfiguration == null)
            {
                return this._rabbitHandler.SendResponseAsync<Response>("{\"status\":\"ERROR\",\"request_id\":null,\"result\":null,\"error\":{\"Error\":\"PARSE_FAILED\",\"Message\":\"Unable to serialize or deserialize RabbitMQ message\"}}",
                                                                 tm.ReplyTo,
                                                                 tm.CorrelationID);
            }

            return OnApplyAudioConfigurationAsync(tm, audioConfiguration);
        }

        /// <summary>
        /// When a stream configuration is provided...
        /// </summary>
        private Task OnStreamConfigurationObjectAsync(MessageProcessor.TransportMessage tm, StreamConfigurationObject streamConfiguration)
        {
            // Same PARSE_FAILED reply for a null stream configuration. Otherwise the configuration
            // is applied by switching streams.
            if (streamConfiguration == null)
            {
                return this._rabbitHandler.SendResponseAsync<Response>("{\"status\":\"ERROR\",\"request_id\":null,\"result\":null,\"error\":{\"Error\":\"PARSE_FAILED\",\"Message\":\"Unable to serialize or deserialize RabbitMQ message\"}}",
                                                                 tm.ReplyTo,
                                                                 tm.CorrelationID);
            }

            return OnApplyStreamConfigurationAsync(tm, streamConfiguration);
        }

        /// <summary>
        /// Applies an audio configuration to one or more devices.
        /// Uses the AudioConfigurationObject in the TransportMessage body
        /// </summary>
        /// <param name="tm">TransportMessage Object</param>
        /// <param name="audioConfiguration">AudioConfiguration Object</param>
        private async Task OnApplyAudioConfigurationAsync(MessageProcessor.TransportMessage tm,
                                                          AudioConfigurationObject audioConfiguration)
        {
            var response = new Response(Response.Statuses.ERROR);

            // The audio configuration is carried out by joining the receivers it names.
            if (await JoinReceiversAsync(tm, audioConfiguration))
                response.Status = Response.Statuses.SUCCESS;
        }

        /// <summary>
        /// Applies a stream configuration to one or more devices.
        /// Uses the StreamConfigurationObject in the TransportMessage body
        /// </summary>
        /// <param name="tm">TransportMessage Object</param>
        /// <param name="streamConfiguration">StreamConfiguration Object</param>
        private async Task OnApplyStreamConfigurationAsync(MessageProcessor.TransportMessage tm,
                                                          StreamConfigurationObject streamConfiguration)
        {
            var response = new Response(Response.Statuses.ERROR);

            // The stream configuration is carried out by SwitchStreamsAsync. Its result only sets
            // the local status.
            if (await SwitchStreamsAsync(tm, streamConfiguration))
                response.Status = Response.Statuses.SUCCESS;
        }

        /// <summary>
        /// Applies a wall layout configuration to one or more RXs using one or more TXs, specified in the layoutConfiguration object. 
        /// Uses the LayoutConfigurationObject in the TransportMessage body
        /// </summary>
        /// <param name="tm">TransportMessage Object</param>
        /// <param name="layoutConfiguration">LayoutConfiguration Object</param>
        /// <returns>Layers sent to call back to the caller for further sending to apps</returns>
        private async Task<List<Messages.Aggregate.Responses.Layer>> OnApplyWallLayoutRequestAsync(MessageProcessor.TransportMessage tm,
                                                                                                    LayoutConfigurationObject layoutConfiguration,
                                                                                                    List<DeviceObject> rx_devices)
        {
            var response = new Response(Response.Statuses.ERROR);
            // Layers are built from the windows before any device request is made. The caller
            // therefore gets them even when the wall or join steps fail.
            var layers = new List<Messages.Aggregate.Responses.Layer>(layoutConfiguration.Windows.Select(w => new Messages.Aggregate.Responses.Layer(w.Dest, w.Surface, w.Source, w.IndexTX)).ToList());

            // Receivers are joined only after every per-window video wall request has reported
            // SUCCESS.
            if (await SetReceiversToWallAsync(tm, layoutConfiguration, rx_devices))
            {
                // join rxs that have a TX assignment
                if (await JoinReceiversAsync(tm, layoutConfiguration))
                    response.Status = Response.Statuses.SUCCESS;
            }

            return layers;
        }

        /// <summary>
        /// Check a response for success status
        /// </summary>
        private bool ProcessResponses<T>(List<T> responses) where T : Response
        {
            // All returns true for an empty list, so no responses count as success. A null entry,
            // or any status other than SUCCESS, makes the whole result false.
            var success = responses.All(r =>
            {
                var rsp = (Response)r;
                if (rsp == null)
                    return false;

                if (rsp.Status == Response.Statuses.SUCCESS)
                    return true;

                return false;
            });

            return success;
        }

        /// <summary>
        /// Check a response for success status with tasks completed
        /// </summary>
        private bool ProcessResponses<T>(List<Task<T>> responses) where T : Response
        {
            // Blocks the calling thread until every task ends. If any task faulted, WaitAll throws
            // an AggregateException instead of returning.
            Task[] tasks = responses.ToArray();
            Task.WaitAll(tasks);

            // Every task has completed at this point, so reading Result does not block.
            return ProcessResponses<T>(responses.Select(r => r.Result).ToList());
        }

        /// <summary>
        /// Check a response for success status with tasks completed
        /// </summary>
        private async Task<bool> ProcessResponsesAsync<T>(List<Task<T>> responses) where T : Response
        {
            // Awaiting first means the blocking overload finds all tasks already complete and does
            // not wait. A faulted task makes this await throw before any status is checked.
            await Task.WhenAll(responses);
            return ProcessResponses<T>(responses);
        }

        /// <summary>
        /// Sets the receivers to wall...
        /// </summary>
        private Task<bool> SetReceiversToWallAsync(MessageProcessor.TransportMessage tm,
                                                   LayoutConfigurationObject layoutConfiguration,
                                                   List<DeviceObject> rx_devices)
        {
            // One SetVideoWall request is started per window. ToList starts them all before their
            // completion is awaited together.
            return ProcessResponsesAsync(layoutConfiguration.Windows.Select(w =>
            {
                var FastSwitchMode = false;
                if (_globalSettings.WallFastSwitchMode)
                {
                    var device = rx_devices?.FirstOrDefault(d => d.DeviceID == w.Dest);
                    if (System.Version.TryParse(device?.Identity?.FirmwareVersion, out var dRev))
                        FastSwitchMode = (dRev >= System.Version.Parse("3.6.0.0"));
                }

                // Layout-wide values (groups, aspect ratio, size, FPS) are combined with this
                // window's source rectangle and its receiver-local destination rectangle.
                var request = new SetVideoWallRequest(layoutConfiguration.DestinationGroups,
                                                      w.Dest,
                                                      layoutConfiguration.AspectRatio,
                                                      layoutConfiguration.Width,
                                                      layoutConfiguration.Height,
                                                      layoutConfiguration.FPS,
                                                      w.Left,
                                                      w.Top,
                                                      w.Width,
                                                      w.Height,
                                                      w.DestLeft,
                                                      w.DestTop,
                                                      w.DestWidth,
                                                      w.DestHeight,
                                                      FastSwitchMode);

                return singleCommandRequestor.SetVideoWall(request);
            }).ToList());
        }


        /// <summary>
        /// Applies a multiview layout configuration to one or more RXs using one or more TXs, specified in the layoutConfiguration object. 
        /// The RXs are mapped to each TX according to the window specifications and CustomData metadata.
        /// Uses the LayoutConfigurationObject in the TransportMessage body
        /// </summary>
        /// <param name="tm">TransportMessage Object</param>
        /// <param name="layoutConfiguration">LayoutConfiguration Object</param>
        private async Task<List<Messages.Aggregate.Responses.Layer>> OnApplyMultiviewLayoutRequestAsync(MessageProcessor.TransportMessage tm,
                                                                                         LayoutConfigurationObject layoutConfiguration)
        {
            var response = new Response(Response.Statuses.ERROR);

            // As with the wall path, the layers are taken straight from the windows and returned
            // whether or not the later steps succeed.
            var layers = new List<Messages.Aggregate.Responses.Layer>(layoutConfiguration.Windows.Select(w => new Messages.Aggregate.Responses.Layer(w.Dest, w.Surface, w.Source, w.IndexTX)).ToList());

            // for each tx, set multiview layout

            // make sure that RX are part of unnamed TX group
            // for each RX leave it's current TX
            const int LeaveAll = int.MinValue;
            // Distinct gives each receiver once, even when it carries several windows.
            var receiversToLeave = layoutConfiguration.Windows.Select(x => x.Dest).Distinct().ToList();
            // Keeps only devices from successful settings responses that report CONNECTED. If
            // there are none, the method returns before sending any request.
            var devices = (await GetSettingsAsync(receiversToLeave)).Where(x => x.IsSuccess).SelectMany(x => x.ResponseResult.Devices).Where(x => x.DeviceState == DeviceState.CONNECTED).ToList();

            if (devices == null || devices.Count() == 0)
                return layers;

            // A leave is sent for every receiver named by the windows, including ones that did not
            // report CONNECTED. The leaves are sent one at a time, and their results are not
            // checked.
            foreach (var deviceID in receiversToLeave)
            {
                await singleCommandRequestor.Leave(new LeaveRequest(deviceID, TargetGroups.NONE, StreamTypes.HDMI, LeaveAll));
            }

            // create the multiview layout
            await CreateMultiviewLayoutAsync(tm, layoutConfiguration);

            // Each step is awaited before the next, so the layout exists before scalers are turned
            // on, and receivers are in multiview mode before they join. The steps' results are not
            // checked.
            await TurnScalersOnAsync(tm, layoutConfiguration);

            // set the rxs to multiview
            await SetReceiversToMultiviewAsync(tm, layoutConfiguration);

            // join receivers to it's associated transmitter
            await JoinReceiversAsync(tm, layoutConfiguration);

            return layers;
        }
    }
}
