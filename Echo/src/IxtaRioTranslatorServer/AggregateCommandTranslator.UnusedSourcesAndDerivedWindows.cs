/*
 * Works out which streams, audio routes, windows and receivers a display array stops using when
 * its layout changes, and sends the stop, leave and unpairing requests for them. It also fills in
 * derived window fields for each layout kind. StopReceivingUnusedSourcesAsync compares the current
 * layout with the new one, starts every request without awaiting them one by one, and then awaits
 * them all together. DeriveWindows handles each layout kind in turn. The multiview path assigns
 * surfaces, the receiver and pixel geometry. The wall path copies each transmitter's size into its
 * windows and then rebuilds the wall list from a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Echo.Messages.Enums;
using Echo.Messages;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Messages.Config;
using Echo.Messages.Config.Responses;
using Echo.Extensions;
using Echo.IxtaRio.Requestor;
using Echo.Icron.Requestor;
using Echo.Configuration;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator
    {
        /// <summary>
        /// Sends stop and leave requests for whatever the current layout uses and the new layout
        /// does not, and removes USB pairings for streams that are dropped.
        /// </summary>
        private async Task StopReceivingUnusedSourcesAsync(DisplayArrayLayoutObject newLayout, DisplayArrayLayoutObject currentLayout, DisplayArrayConfigurationObject displayArray, List<DeviceObject> rx_devices)
        {
            //get new windows
            List<MultiviewLayoutWindow> newWindows = new List<MultiviewLayoutWindow>();
            // Windows from all three layout kinds are put into one list per layout, so a window
            // counts as in use whatever kind of layout holds it.
            List<MultiviewLayoutWindow> currentWindows = new List<MultiviewLayoutWindow>();
            if (newLayout.FastSwitchLayouts != null)
            {
                newWindows.AddRange(newLayout.FastSwitchLayouts.SelectMany(l => l.Windows).ToList());
            }
            if (newLayout.MultiviewLayouts != null)
            {
                newWindows.AddRange(newLayout.MultiviewLayouts.SelectMany(l => l.Windows).ToList());
            }
            if (newLayout.WallLayouts != null)
            {
                newWindows.AddRange(newLayout.WallLayouts.SelectMany(l => l.Windows).ToList());
            }
            if (currentLayout.FastSwitchLayouts != null)
            {
                currentWindows.AddRange(currentLayout.FastSwitchLayouts.SelectMany(l => l.Windows).ToList());
            }
            if (currentLayout.MultiviewLayouts != null)
            {
                currentWindows.AddRange(currentLayout.MultiviewLayouts.SelectMany(l => l.Windows).ToList());
            }
            if (currentLayout.WallLayouts != null)
            {
                currentWindows.AddRange(currentLayout.WallLayouts.SelectMany(l => l.Windows).ToList());
            }

            //devices
            if (currentLayout.StreamConfigurations == null)
                currentLayout.StreamConfigurations = new List<StreamConfigurationObjectForDisplayArray>();
            // When the current lists are null they are set to empty lists, so an absent list means
            // there is nothing to leave.
            if (currentLayout.AudioConfigurations == null)
                currentLayout.AudioConfigurations = new List<AudioConfigurationObjectForDisplayArray>();

            // A receiver is left when no window in the new layout names it as Dest. The query is
            // lazy and is only evaluated by the foreach near the end.
            IEnumerable<DeviceArrayObject> devicesToLeave = displayArray.Devices.Where(x => !newWindows.Any(z => z.Dest == x.DeviceID));

            // Except compares elements by their type's own equality and also drops duplicates. It
            // is lazy, so it runs once for Count and again for Select.
            IEnumerable<StreamConfigurationObjectForDisplayArray> streamsToLeave = currentLayout.StreamConfigurations.Except(newLayout.StreamConfigurations);

            IEnumerable<AudioConfigurationObjectForDisplayArray> audioToLeave = currentLayout.AudioConfigurations.Except(newLayout.AudioConfigurations);

            List<Task> tasks = new List<Task>();

            // The Icron device list is fetched once, and only when some stream is being dropped.
            // Every stream task below reads from it.
            if (streamsToLeave != null && streamsToLeave.Count() > 0)
            {
                var icronDevices = await icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest());

                // Each async lambda starts its task as AddRange enumerates the query, so the
                // dropped streams are handled concurrently rather than one after another.
                tasks.AddRange( streamsToLeave.Select(async streamToLeave =>
                {
                    var config = streamToLeave.ConvertFromDisplayArray(displayArray);

                    if (streamToLeave.SourceType == StreamTypes.USB)
                    {
                        // The stream's destination is looked up in the configuration, and only
                        // devices carrying an Icron chip are unpaired.
                        var ucmDevices = await configurationSender.GetDevicesByIDAsync(encryptedAuthToken, config.Dest);
                        if (ucmDevices.IsSuccess)
                        {
                            foreach (var d in ucmDevices.Devices)
                            {
                                if (d.IsIcronChipPresent)
                                {
                                    // MAC addresses are matched by upper-casing both sides, so
                                    // their case does not matter. The first match wins.
                                    var icronRX = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == d.Icron.MACAddress.ToUpper()).FirstOrDefault();
                                    if (icronRX != null)
                                    {
                                        // The receiver's extended information lists the MACs it is
                                        // paired with, and each one is resolved to a transmitter
                                        // in the same device list.
                                        var ucmDevice = await icronRequestor.GetAllDevicesExtendedInformation(new DeviceExtendedInformationRequest(0, icronRX.IP));
                                        if (ucmDevice != null && ucmDevice.PairedMacAddress != null)
                                        {
                                            foreach (var mac in ucmDevice.PairedMacAddress)
                                            {
                                                var icronTX = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == mac.ToUpper()).FirstOrDefault();
                                                if (icronTX != null)
                                                {
                                                    // The pairing is removed on both ends, awaited
                                                    // here as part of this stream's task. Here the
                                                    // receiver drops the transmitter's MAC.
                                                    await icronRequestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, mac, icronRX.IP));

                                                    // Next the transmitter, reached by its IP, drops the
                                                    // receiver's MAC. The two removals run in sequence
                                                    // within this stream's task.
                                                    await icronRequestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, icronRX.MacAddress, icronTX.IP));
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else if (streamToLeave.SourceType == StreamTypes.Multiview || streamToLeave.SourceType == StreamTypes.HDMI)
                    {
                        // Multiview and HDMI streams get a stop request at their destination.
                        // Other source types besides USB get no request here.
                        var request = new StopRequest(TargetGroups.NONE, config.Dest, streamToLeave.SourceType, streamToLeave.IndexRX, false);
                        await singleCommandRequestor.Stop(request);
                    }
                }));
            }

            // Each dropped audio configuration leaves using its own destination groups, source
            // type and receiver index.
            if (audioToLeave != null)
            {
                tasks.AddRange(audioToLeave.Select(w =>
                {
                    var request = new LeaveRequest(w.ConvertFromDisplayArray(displayArray).Dest, w.DestinationGroups, w.SourceType, w.IndexRX);
                    return singleCommandRequestor.Leave(request);
                }));
            }

            // A current window is left when no new window has the same Dest and IndexRX. It leaves
            // as HDMI with no target groups, and windows with an empty Dest are skipped.
            tasks.AddRange(currentWindows.Where(cw => !string.IsNullOrEmpty(cw.Dest) && (!newWindows.Any(nw => nw.Dest == cw.Dest && nw.IndexRX == cw.IndexRX))).Select(w =>
            {
                var request = new LeaveRequest(w.Dest, TargetGroups.NONE, StreamTypes.HDMI, w.IndexRX);
                return singleCommandRequestor.Leave(request);
            }));

            foreach (var tmp in devicesToLeave)
            {
                // Receiver IDs are compared in lower case. Receivers missing from rx_devices send
                // nothing.
                var device = rx_devices.Where(x => x.DeviceID.ToLower() == tmp.DeviceID.ToLower()).FirstOrDefault();
                if (device != null)
                {
                    // Only HDMI subscriptions that are currently streaming are left. Other states
                    // and types are kept as they are.
                    var streams = device.Subscriptions.Where(x => x.Type == StreamTypes.HDMI && x.Status.State == StreamState.STREAMING);
                    foreach (var s in streams)
                    {
                        var request = new LeaveRequest(device.DeviceID, TargetGroups.NONE, s.Type, s.Index);
                        tasks.Add(singleCommandRequestor.Leave(request));
                    }
                }
            }

            // Waits for every request started above. If any of them fails, the returned task
            // faults once all have finished.
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Each layout kind is derived only when its list is present, in this order: fast switch,
        /// wall, multiview.
        /// </summary>
        private void DeriveWindows(DisplayArrayConfigurationObject displayArray, DisplayArrayLayoutObject layouts)
        {
            if (layouts.FastSwitchLayouts != null)
            {
                DeriveWindowsFastSwitch(displayArray, layouts, layouts.FastSwitchLayouts);
            }
            if (layouts.WallLayouts != null)
            {
                DeriveWindowsWall(displayArray, layouts);
            }
            if (layouts.MultiviewLayouts != null)
            {
                DeriveWindowsMultiview(displayArray, layouts, layouts.MultiviewLayouts);
            }
        }

        private void DeriveWindowsMultiview(DisplayArrayConfigurationObject displayArray, DisplayArrayLayoutObject layout, List<LayoutConfigurationObject> multiviewLayouts)
        {
            // Each layout object is changed in place by giving it the derived window list. The
            // caller sees the result through those objects, not through the reassigned parameter.
            multiviewLayouts = multiviewLayouts.Select(ml => { ml.Windows = DeriveWindowsMultiview(displayArray, ml.Windows); return ml; }).ToList();
        }

        private List<MultiviewLayoutWindow> DeriveWindowsMultiview(DisplayArrayConfigurationObject displayArray, List<MultiviewLayoutWindow> windows)
        {
            if (windows == null)
                return new List<MultiviewLayoutWindow>();

            // ZIndex follows the windows' list order, starting at 1.
            int index = 1;


            //get sources list
            var sources = windows.GroupBy(x => x.Source).Select(x => x.Key).ToList();

            // Surface is the position of the window's source among the distinct sources, counted
            // in order of first appearance, and IndexRX copies it. For example, sources A, B, A
            // give surfaces 0, 1, 0 and ZIndex 1, 2, 3.
            windows.ForEach(w =>
            {
                w.Surface = sources.IndexOf(w.Source);
                w.IndexRX = w.Surface;
                w.ZIndex = index++;
            });

            var receivers = displayArray.Devices;

            // Windows with no receiver at their Row and Column are dropped after numbering, so the
            // kept windows can have gaps in ZIndex.
            return windows.Where(w => receivers.Exists(r => r.Row == w.Row && r.Column == w.Column)).ToList().Select(w =>
            {
                var receiver = receivers.Where(r => r.Row == w.Row && r.Column == w.Column).FirstOrDefault();
                var vicSize = displayArray.VICParameter;
                w.Dest = receiver.DeviceID;
                // Percentages are turned into pixels of the VIC size and rounded. For example, 25%
                // of a width of 1920 gives 480, and 33.3% of a height of 1080 gives 359.64, which
                // rounds to 360.
                w.DestLeft = (int)Math.Round(w.DestLeftPctg * vicSize.Width * 0.01);
                w.DestTop = (int)Math.Round(w.DestTopPctg * vicSize.Height * 0.01);
                w.DestWidth = (int)Math.Round(w.DestWidthPctg * vicSize.Width * 0.01);
                w.DestHeight = (int)Math.Round(w.DestHeightPctg * vicSize.Height * 0.01);
                return w;
            }).ToList();
        }

        /// <summary>
        /// Copies each transmitter's resolution into the windows that show it, then replaces the
        /// wall layout list with derived copies.
        /// </summary>
        private void DeriveWindowsWall(DisplayArrayConfigurationObject displayArray, DisplayArrayLayoutObject layout)
        {
            //This function is not supposed to receive null arrays (DeriveWindows calls it only if they are not null)
            var receivers = displayArray.Devices;
            var vicSize = displayArray.VICParameter;

            //get the size of each tx
            foreach(var wl in layout.WallLayouts)
            {
                // This is a blocking call that looks up every transmitter named in the layout's
                // WindowsSource map.
                var devices = this.configurationSender.GetDevicesByID(encryptedAuthToken, wl.WindowsSource.Values.ToList());

                List<DeviceObject> txDevices = new List<DeviceObject>();

                // If the lookup fails, the list stays empty and the windows keep the Width and
                // Height they already had.
                if (devices.IsSuccess)
                {
                    txDevices = devices.Devices;

                }

                foreach (var window in wl.Windows)
                {
                    // Transmitter IDs are compared in upper case, so window sources match whatever
                    // their case.
                    var deviceTX = txDevices.Where(x => x.DeviceID.ToUpper() == window.Source.ToUpper()).FirstOrDefault();
                    if (deviceTX != null)
                    {
                        window.Width = deviceTX.Width;
                        window.Height = deviceTX.Height;
                    }
                }

            }

            //wall layout: set window size based on tx device layout (vertical might differs from horizontal)
            var unchangedLayout = layout.CloneJson();

            // Clearing the list is possible because the loop walks the copy taken just above, not
            // the list that is being refilled.
            layout.WallLayouts.Clear();
            foreach (var wallLayout in unchangedLayout.WallLayouts)
            {
                var wl = wallLayout.CloneJson();
                // The windows are derived from the copied layout's windows and stored on a fresh
                // clone, which is what gets added back.
                wl.Windows = DeriveWindowsWall(displayArray, wallLayout.Windows);

                // A wall layout whose derived window list comes back empty is left out.
                if (wl.Windows.Count() > 0)
                {
                    layout.WallLayouts.Add(wl);
                }

            }
        }
    }
}
