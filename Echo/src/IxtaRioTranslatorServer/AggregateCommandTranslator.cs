/*
 * Translates aggregate requests arriving over RabbitMQ into many per-device commands sent through
 * the IxtaRio requestor, plus Icron pairing calls and configuration updates. The constructor wraps
 * the RabbitMQ message processor in a RabbitHandler and registers one handler per request type,
 * keyed by that type's name, along with a handler for device-update events raised by the
 * configuration listener. Each handler deserializes the TransportMessage JSON, fans the work out
 * as tasks, awaits them together and then replies through the same RabbitHandler to the message it
 * received. Dispose releases the injected listeners and requestors, so this instance owns them
 * once constructed.
 */
using Echo.Configuration;
using Echo.ConfigurationRabbitMQ;
using Echo.Icron.Requestor;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.Config;
using Echo.Messages.Config.EventArgs.Requests;
using Echo.Messages.Enums;
using Echo.Messages.GlobalSettings;
using Echo.Messages.Requests;
using Echo.Messages.Requests.VideoFormatArguments;
using Echo.Messages.Responses;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Echo.IxtaRioTranslatorServer
{
    public partial class AggregateCommandTranslator : IDisposable
    {
        #region Properties 

        private bool _disposed = false;
        private bool _simultaneousUserMode = false;
        /// <summary>
        /// Created by the constructor around the RabbitMQ serializer and message processor; every
        /// subscription, deserialization, trace and reply in this class goes through it.
        /// </summary>
        private RabbitHandler _rabbitHandler = null;
        private IMessageSerializerDeserializer messageSerializerDeserializerIxtaRio;
        private IxtaRio.Requestor.ITranslatorRequestor singleCommandRequestor;
        private Icron.Requestor.ITranslatorRequestor icronRequestor;
        private RabbitMQConfigurationListener configurationListener;
        private IConfigurationRequestor configurationSender;
        private IxtaRio.Translator.Listener _listener = null;
        private Settings _globalSettings = null;
        /// <summary>
        /// Used when this class itself writes configuration, such as the blank layout stored after
        /// clearing display arrays; event-driven work uses the token carried on the event instead.
        /// </summary>
        private string encryptedAuthToken;

        /// <summary>
        /// Value to determine whether to use the PullCommand
        /// </summary>
        public bool SimultaneousUserMode
        {
            get { return _simultaneousUserMode; }
            set { _simultaneousUserMode = value; }
        }


        /// <summary>
        /// Standard dispose pattern: the public call releases the owned objects and suppresses the
        /// finalizer, so cleanup happens at most once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so it only sets the flag and never touches other managed
        /// objects, which may already have been finalized.
        /// </summary>
        ~AggregateCommandTranslator()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second call, since the fields below are set to null after their
            // first disposal.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The configuration objects and both requestors are disposed without a null check,
                // while the listener and RabbitHandler are checked first.
                this.configurationListener.Dispose();
                this.configurationListener = null;
                this.configurationSender.Dispose();
                this.configurationSender = null;
                this.singleCommandRequestor.Dispose();
                this.singleCommandRequestor = null;
                this.icronRequestor.Dispose();
                this.icronRequestor = null;

                if (_listener != null)
                {
                    _listener.Dispose();
                    _listener = null;
                }

                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    _rabbitHandler = null;
                }
            }

            _disposed = true;
        }
        #endregion

        /// <summary>
        /// Short thread sleep before polling for a new Icron Device
        /// </summary>
        int _icronSleepTimer = Convert.ToInt32(150);

        /// <summary>
        /// Every dependency is injected except the RabbitHandler, which is built here and named
        /// after the runtime type for tracing.
        /// </summary>
        public AggregateCommandTranslator(ITracer tracerRabbitMQ, Settings globalSettings, IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ,
            IMessageSerializerDeserializer messageSerializerDeserializerIxtaRio,
            IMessageProcessor aggregateMessageProcessorRabbitMQRequests, IxtaRio.Translator.Listener listener,
            IxtaRio.Requestor.ITranslatorRequestor singleCommandRequestor, RabbitMQConfigurationListener configurationListener,
            IConfigurationRequestor configurationSender, Icron.Requestor.ITranslatorRequestor icronTranslator, string encryptedAuthToken)
        {
            _rabbitHandler = new RabbitHandler(GetType().Name, tracerRabbitMQ, aggregateMessageProcessorRabbitMQRequests, messageSerializerDeserializerRabbitMQ);
            this.messageSerializerDeserializerIxtaRio = messageSerializerDeserializerIxtaRio;
            this.singleCommandRequestor = singleCommandRequestor;
            _listener = listener;
            this.configurationListener = configurationListener;
            this.configurationSender = configurationSender;
            this.icronRequestor = icronTranslator;
            this.encryptedAuthToken = encryptedAuthToken;
            _globalSettings = globalSettings;

            // Subscription runs last, after every field is assigned, because the handlers read
            // these fields as soon as messages arrive.
            SubscribeToRequests();
        }

        /// <summary>
        /// Subscribe to all the Request messages that we may receive
        /// </summary>
        private void SubscribeToRequests()
        {
            // Each request is routed by the full type name from typeof(...).ToString(), so the
            // sender's message type string must match it exactly. The third argument is true only
            // for ApplyLayout and XYTakeClear.
            _rabbitHandler.SubscribeTask(typeof(ApplyLayoutRequest).ToString(), OnApplyLayoutRequestAsync, true);
            _rabbitHandler.SubscribeTask(typeof(CopySettingsFromSourceRequest).ToString(), OnCopySettingsFromSourceRequestAsync, false);
            _rabbitHandler.SubscribeTask(typeof(SetIPsRequest).ToString(), OnSetIPsRequestAsync, false);
            _rabbitHandler.SubscribeTask(typeof(GetIndividualIcronInfoRequest).ToString(), OnGetIndividualIcronInfoRequest, false);
            _rabbitHandler.SubscribeTask(typeof(SetIcronIPRequest).ToString(), OnSetIcronIPRequestAsync, false);
            _rabbitHandler.SubscribeTask(typeof(ClearDisplayArraysRequest).ToString(), OnClearDisplayArraysAsync, false);
            _rabbitHandler.SubscribeTask(typeof(ClearWindowsRequest).ToString(), OnClearWindowsAsync, false);
            _rabbitHandler.SubscribeTask(typeof(XYTakeClearRequest).ToString(), OnXYTakeClearAsync, true);

            // Device updates come as .NET events from the configuration listener rather than as
            // RabbitMQ request messages.
            configurationListener.OnUpdateDeviceRequestEvent += new EventHandler<UpdateDeviceRequestArgs>(ConfigurationListener_OnUpdateDeviceRequestEvent);
        }

        #region XYTakeClearRequest
        /// <summary>
        /// Connects or clears one TX device on every listed receiver for each requested stream
        /// level. With ClearLevels set, the work is gathered into three lists and handed to
        /// StopReceivingSourcesAsync in one call; otherwise sources are started first and the
        /// per-receiver work runs after.
        /// </summary>
        private async Task OnXYTakeClearAsync(TransportMessage tm)
        {
            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnXYTakeClearAsync", string.Format("Begin {0}", tm));

            XYTakeClearRequest request = null;
            _rabbitHandler.Deserialize<XYTakeClearRequest>(tm.JSON, out request);

            List<StartRequest> startSources = new List<StartRequest>();
            List<Task> audioAndStreamTasks = new List<Task>();
            List<DeviceArrayObject> resetDisplayArrays = new List<DeviceArrayObject>();
            List<StreamConfigurationObject> resetStreams = new List<StreamConfigurationObject>();
            List<AudioConfigurationObject> resetAudios = new List<AudioConfigurationObject>();

            // Example: 2 receivers and levels [HDMI, AUDIO] produce only 2 StartRequests, because
            // the target is always the same TX, but 4 per-receiver entries (2 receivers times 2
            // levels).
            foreach (DeviceObject rx in request.RXDevices)
            {
                foreach (StreamTypes level in request.Levels)
                {
                    // Make sure we've added this sourceID already, it might be in the list twice to dupe it off
                    if (level != StreamTypes.PIPBackground && !startSources.Any(x => x.Target == request.TXDevice.DeviceID && x.Type == level))
                    {
                        startSources.Add(new StartRequest(TargetGroups.NONE, request.TXDevice.DeviceID, level, 0, null));
                    }

                    switch (level)
                    {
                        case StreamTypes.HDMI:
                            if (request.ClearLevels)
                            {
                                resetDisplayArrays.Add(new DeviceArrayObject(rx.DeviceID, 0, 0));
                            }
                            else
                            {
                                // Tasks are created cold here and started only after
                                // StartSourcesAsync finishes, so joins never run before their
                                // source is started. Each lambda captures its own rx and level,
                                // since C# foreach variables are per-iteration.
                                audioAndStreamTasks.Add(new Task(() =>
                                {
                                    JoinRequest resetRequest = new JoinRequest(request.TXDevice.DeviceID, level, 0,
                                        rx.DeviceID, TargetGroups.NONE, StreamTypes.NONE, 0, null, (VideoFormatArg)null);
                                    singleCommandRequestor.Join(resetRequest);
                                }));
                            }
                            break;
                        case StreamTypes.AUDIO:
                        case StreamTypes.HDMI_AUDIO:
                        case StreamTypes.PipAudio:
                            if (request.ClearLevels)
                            {
                                // Audio levels use the same level on both the TX and RX side, with
                                // index 0 and no target group.
                                resetAudios.Add(new AudioConfigurationObject(request.TXDevice.DeviceID, level, 0, TargetGroups.NONE, rx.DeviceID, level, 0));
                            }
                            else
                            {
                                audioAndStreamTasks.Add(new Task(() =>
                                {
                                    OnAudioConfigurationObjectAsync(tm, new AudioConfigurationObject(
                                        request.TXDevice.DeviceID, level, 0, TargetGroups.NONE, rx.DeviceID, level, 0));
                                }));
                            }
                            break;
                        case StreamTypes.RS232:
                        case StreamTypes.PIP:
                        case StreamTypes.PIPBackground:
                            // PIPBackground is skipped when collecting start sources, yet its
                            // streams are still stopped or reconfigured here like RS232 and PIP.
                            if (request.ClearLevels)
                            {
                                resetStreams.Add(new StreamConfigurationObject(StreamDirection.Stop, request.TXDevice.DeviceID, level, 0, rx.DeviceID, 0, string.Empty));
                            }
                            else
                            {
                                audioAndStreamTasks.Add(new Task(() =>
                                {
                                    OnStreamConfigurationObjectAsync(tm, new StreamConfigurationObject(StreamDirection.Stop,
                                        request.TXDevice.DeviceID, level, 0, rx.DeviceID, 0, string.Empty));
                                }));
                            }
                            break;
                        case StreamTypes.NONE:
                        default:
                            break;
                    }
                }
            }

            // The two branches never mix: a clear request never starts sources, and a take request
            // never calls StopReceivingSourcesAsync.
            if (request.ClearLevels)
            {
                await StopReceivingSourcesAsync(resetDisplayArrays, resetStreams, resetAudios);
            }
            else
            {
                await StartSourcesAsync(startSources);

                // Start these off
                audioAndStreamTasks.ForEach(task => task.Start());
                await Task.WhenAll(audioAndStreamTasks);
            }

            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnXYTakeClearAsync", string.Format("End {0}", tm));

            // The reply is SUCCESS on every path that reaches this line; a failure in the awaited
            // work throws before any reply is sent.
            XYTakeClearResponse response = new XYTakeClearResponse(Response.Statuses.SUCCESS, null, null);
            await _rabbitHandler.SendResponseAsync<XYTakeClearResponse>(response, tm);
        }

        #endregion

        #region OnDisplayArrayConfigurationObject - Listener Handlers

        /// <summary>
        /// Runs as an async void event handler, so exceptions from the awaited call are not
        /// returned to the listener that raised the event.
        /// </summary>
        private async void ConfigurationListener_OnUpdateDeviceRequestEvent(object sender, UpdateDeviceRequestArgs e)
        {
            //need to filter out when single command translator sends a change because it also triggers the instance that raised it which causes unexpected behavior
            if (IsSenderSameAsSingleCommandTranslator(e.Sender)) 
            {
                return;
            }


            //if we are looking at sitting a zero client back to default, we need to re-set the client back to its default layout
            if (e.Device.DeviceState == DeviceState.CONNECTED)
            {
                CopySettingsFromSourceRequest csfsr = new CopySettingsFromSourceRequest(e.EncryptedAuthToken, null, e.Device, new List<string>() { e.Device.DeviceID });

                await SetPropertiesAsync(csfsr, null);
            }
        }

        /// <summary>
        /// Compares case-insensitively against the namespace-qualified name produced by
        /// typeof(SingleCommandTranslator).ToString(); null or empty senders return false, so their
        /// events are processed.
        /// </summary>
        bool IsSenderSameAsSingleCommandTranslator(string sender)
        {
            return (!string.IsNullOrEmpty(sender) && sender.ToLower() == typeof(SingleCommandTranslator).ToString().ToLower());
        }


        #endregion

        #region ClearDisplayArraysRequest

        /// <summary>
        /// Convert our ClearDisplayArraysRequest into SetVideoFastswitchRequest requests, which does not
        /// update the displayArrays objects, and does not update the Receivers Displayed resolution to out displayed resolution.
        /// </summary>
        /// <param name="tm"></param>
        private async Task OnClearDisplayArraysAsync(TransportMessage tm)
        {
            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnClearDisplayArraysAsync", string.Format("Begin {0}", tm));

            ClearDisplayArraysRequest r = null;
            _rabbitHandler.Deserialize<ClearDisplayArraysRequest>(tm.JSON, out r);

            // Holds at most one connected DeviceObject per settings response; devices with no
            // connected entry are left out of every later step.
            List<DeviceObject> da_devices = new List<DeviceObject>();

            // Get our Real Device, since some devices may be offline, we want to skip handling them
            foreach (DeviceOrDeviceGroupInformationResponse response in await GetSettingsAsync(r.DisplayArrays.SelectMany(x => x.Devices.Select(z => z.DeviceID)).ToList()))
            {
                if (response.IsSuccess && response.ResponseResult.Devices != null && response.ResponseResult.Devices.Count > 0)
                {
                    DeviceObject realDev = response.ResponseResult.Devices.Where(x => x.DeviceState == DeviceState.CONNECTED).FirstOrDefault();
                    if (realDev != null)
                    {
                        da_devices.Add(realDev);
                    }
                }
            }

            // Holds one bool per fastswitch reset; it is the only source of the reply status.
            List<Task<bool>> resetTasks = new List<Task<bool>>();
            // Each fastswitch reset is added to both lists: resetTasks gives the reply's status,
            // tasks is awaited before replying.
            List<Task> tasks = new List<Task>(resetTasks);

            // Reset Monitors that appear to have bad values in their configuration of stream details
            // That can occur if an AMS shut Down during a use of the system
            foreach (DeviceObject d in 
                da_devices.Where(x => x.DisplayMode != Echo.Messages.Enums.DisplayMode.FAST_SWITCHED || 
                x.Height != r.DisplayArrays[0].VICParameter.Height || 
                x.Width != r.DisplayArrays[0].VICParameter.Width ||
                x.FPS != (int)r.DisplayArrays[0].VICParameter.FrameRate))
            {
                // The continuation reduces each response to IsSuccess. If the call faults, reading
                // t.Result faults this task too, so the WhenAll below rethrows and no reply is
                // sent.
                resetTasks.Add(singleCommandRequestor.SetVideoFastswitch(new SetVideoFastswitchRequest(
                    TargetGroups.NONE,
                    d.DeviceID, null, (int)r.DisplayArrays[0].VICParameter.Width, 
                    (int)r.DisplayArrays[0].VICParameter.Height, (int)r.DisplayArrays[0].VICParameter.FrameRate)).ContinueWith(t => t.Result.IsSuccess));
                tasks.Add(resetTasks.Last());
            }

            // This can be null. Both Icron loops check for that.
            Messages.Icron.Responses.GetAllDevicesInformationResponse icronDevices = await icronRequestor.GetAllDevicesInformation(new Messages.Icron.Requests.GetAllDevicesInformationRequest());
            foreach (DeviceObject da_d in da_devices)
            {
                if (da_d.IsIcronChipPresent && icronDevices != null)
                {
                    //look for the device IP in order to get the extended object
                    Messages.Icron.Responses.DeviceInformationResponse rx = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == da_d.Icron.MACAddress.ToUpper()).FirstOrDefault();
                        
                    if (rx != null)
                    {
                        Messages.Icron.Responses.DeviceExtendedInformationResponse dei = await icronRequestor.GetAllDevicesExtendedInformation(
                            new Messages.Icron.Requests.DeviceExtendedInformationRequest(0, rx.IP));

                        if (dei != null && dei.PairedMacAddress != null)
                        {
                            foreach (string mac in dei.PairedMacAddress)
                            {
                                //check to make sure the paired device is still online
                                Messages.Icron.Responses.DeviceInformationResponse tx = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == mac.ToUpper()).FirstOrDefault();
                                //if it's found, remove from both sides, otherwise remove it from the receiver side as it is offline
                                if (tx != null)
                                {
                                    tasks.Add(icronRequestor.RemoveDevicePairing(new Messages.Icron.Requests.RemoveDevicePairingRequest(0, mac, rx.IP)));
                                    tasks.Add(icronRequestor.RemoveDevicePairing(new Messages.Icron.Requests.RemoveDevicePairingRequest(0, rx.MacAddress, tx.IP)));
                                }
                                else
                                {
                                    tasks.Add(icronRequestor.RemoveDevicePairing(new Messages.Icron.Requests.RemoveDevicePairingRequest(0, mac, rx.IP)));
                                }
                            }
                        }
                    }
                }

                // Disconnect streams that do not need to be connected
                foreach (SubscriptionObject subObj in da_d.Subscriptions.Where(x => (x.Type == StreamTypes.HDMI || x.Type == StreamTypes.AUDIO ||
                    x.Type == StreamTypes.HDMI_AUDIO || x.Type == StreamTypes.PipAudio) && x.Status.State == StreamState.STREAMING))
                {
                    LeaveRequest resetRequest = new LeaveRequest(da_d.DeviceID, TargetGroups.NONE, subObj.Type, subObj.Index);
                    tasks.Add(singleCommandRequestor.Leave(resetRequest));
                }
            }

            // Blocks synchronously on a request for every device in the system. The second pass
            // uses this list to drop pairings whose partner is missing from the Icron snapshot,
            // even on receivers outside the cleared display arrays.
            DeviceOrDeviceGroupInformationResponse devices = singleCommandRequestor.GetDevicesSync(
                new DeviceOrDeviceGroupInformationRequest(TargetGroups.ALL, "", InformationSubsets.settings));

            if (devices.IsSuccess)
            {
                List<DeviceOrDeviceGroupInformationResponse> allDevicesSettings = (await GetSettingsAsync(devices.ResponseResult.Devices.Select(z => z.DeviceID).ToList()));

                foreach (DeviceOrDeviceGroupInformationResponse response in allDevicesSettings)
                {
                    if (response.IsSuccess && response.ResponseResult.Devices != null && response.ResponseResult.Devices.Count > 0)
                    {
                        DeviceObject device = response.ResponseResult.Devices.Where(x => x.DeviceState == DeviceState.CONNECTED).FirstOrDefault();
                        //check if the receiver is an Icron Device
                        //if so do what we normall do in the else but don't remove any usb paired devices
                        if (device != null && device.IsIcronChipPresent && icronDevices != null)
                        {
                            Messages.Icron.Responses.DeviceInformationResponse rx = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == device.Icron.MACAddress.ToUpper()).FirstOrDefault();
                            if(rx != null)
                            {
                                Messages.Icron.Responses.DeviceExtendedInformationResponse dei = await icronRequestor.GetAllDevicesExtendedInformation(
                                    new Messages.Icron.Requests.DeviceExtendedInformationRequest(0, rx.IP));

                                if (dei != null && dei.PairedMacAddress != null)
                                {
                                    // Unlike the first pass, pairings whose partner is still
                                    // online are kept here; only MACs absent from the Icron list
                                    // are removed on the receiver side.
                                    foreach (string mac in dei.PairedMacAddress)
                                    {
                                        var checkTX = icronDevices.Devices.Where(x => x.MacAddress.ToUpper() == mac.ToUpper()).FirstOrDefault();

                                        if(checkTX == null)
                                        {
                                            tasks.Add(icronRequestor.RemoveDevicePairing(new Messages.Icron.Requests.RemoveDevicePairingRequest(0, mac, rx.IP)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Waits for every reset, pairing removal and Leave together, so the reply below
            // reflects only finished work, and any single failure throws here.
            await Task.WhenAll(tasks);

            // A reply goes out only when the message has a ReplyTo address. The blank layout is
            // stored after the reply, and only for the first display array's ID.
            if (!string.IsNullOrEmpty(tm.ReplyTo))
            {
                // All() over an empty list is true. With no monitor to reset, the status is
                // Success.
                Response response = new Response(
                    resetTasks.All(t => t.Result) ? Response.Statuses.SUCCESS : Response.Statuses.ERROR);

                // Sent before the layout is cleared, so the requester can get SUCCESS even if
                // storing the blank layout later fails.
                await _rabbitHandler.SendResponseAsync<Response>(response, tm);
            }

            // Clear Layout
            await configurationSender.SetLastLayoutOnDisplayArrayAsync(encryptedAuthToken, r.DisplayArrays[0].ID, DisplayArrayLayoutObject.CreateBlankLayout());

            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnClearDisplayArraysAsync", string.Format("End {0}", tm));
        }

        #endregion
    }
}
