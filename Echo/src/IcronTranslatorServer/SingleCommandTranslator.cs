/*
 * Bridges request messages arriving through a RabbitHandler to Icron devices and keeps a cache of
 * known devices. Most subscribed requests are deserialized from JSON, re-serialized into an Icron
 * command and sent through the Icron message processor. The Icron reply is decoded and returned
 * under the caller's correlation ID, or an acknowledgement is built locally; Ping instead runs
 * XUSBNetHelper. Every DeviceInformationResponse with a non-empty MAC, whether a reply or an
 * unsolicited Icron message, is stored by lowercase MAC. GetAllDevicesInformation requests read
 * that cache and UseDhcp requests prune it. Discovery pushes DeviceInformationRequest messages
 * through the same generic path, once at construction and in five-request bursts on a thread-pool
 * thread.
 */
using static Echo.Extensions.Utilities;
using Echo.Icron;
using Echo.Messages;
using Echo.Messages.Icron;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace Echo.IcronTranslatorServer
{
    public class SingleCommandTranslator : IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Created and owned here; Dispose releases it.
        /// </summary>
        private RabbitHandler _rabbitHandler;
        /// <summary>
        /// Copied from the request processor and used when building the self-issued discovery
        /// messages.
        /// </summary>
        private readonly string _rabbitQueueName;

        private IMessageProcessor messageProcessorIcron;
        /// <summary>
        /// Works on strings, so Icron byte buffers are base64-encoded before being decoded with it.
        /// </summary>
        private Echo.MessageSerializerDeserializer.Icron messageSerializerDeserializerIcron;
        /// <summary>
        /// Key is the lowercase MAC, value the latest response; written from handler threads and
        /// task continuations at the same time, so a concurrent dictionary is used.
        /// </summary>
        private ConcurrentDictionary<string, DeviceInformationResponse> dictMacAddressToDeviceInformationResponse;
        private const double DISCOVERY_PERIOD = 60.0;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SingleCommandTranslator()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes the RabbitMQ handler first, then the Icron processor, which this class takes
        /// ownership of even though the caller supplied it; the finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    _rabbitHandler = null;
                }
                if (messageProcessorIcron!=null)
                {
                    messageProcessorIcron.Dispose();
                    messageProcessorIcron = null;
                }
            }

            _disposed = true;
        }

        // The command translator gets request from RabbitMQ, converts those to the Icron API format, sends them to Icron and gets back the Icron
        // response, convert that to a RabbitMQ compatible format and send it back as a response
        public SingleCommandTranslator(ITracer tracerRabbitMQ, 
                                        IMessageProcessor messageProcessorRabbitMQRequests,
                                        IMessageProcessor messageProcessorIcron, 
                                        IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ, 
                                        Echo.MessageSerializerDeserializer.Icron messageSerializerDeserializerIcron)
        {
            _rabbitHandler = new RabbitHandler(
                this.GetType().Name, 
                tracerRabbitMQ, 
                messageProcessorRabbitMQRequests,
                messageSerializerDeserializerRabbitMQ
            );

            _rabbitQueueName = messageProcessorRabbitMQRequests.QueueName;
            this.messageSerializerDeserializerIcron = messageSerializerDeserializerIcron;
            this.messageProcessorIcron = messageProcessorIcron;

            // Created before subscribing because handlers read and write it as soon as messages
            // arrive.
            dictMacAddressToDeviceInformationResponse = new ConcurrentDictionary<string, DeviceInformationResponse>();
            SubscribeToRequests();
            // Sends one discovery request without waiting for its reply; the reply fills the cache
            // later.
            DoDiscoverIcronDevices();
        }

        /// <summary>
        /// The state argument is ignored; this only starts a background discovery burst.
        /// </summary>
        private void DiscoverIcronDevices(Object state)
        {
            DiscoverIcronDevicesBackground();
        }

        private void DoDiscoverIcronDevices()
        {
            string outMessage = string.Empty;
            // Request ID 0 with an empty destination address.
            DeviceInformationRequest deviceCommand = new DeviceInformationRequest(0, destIP: string.Empty);

            _rabbitHandler.Serialize(deviceCommand, out outMessage);

            // Wrapped as if it had arrived from RabbitMQ, so it runs through OnRequestResponse and
            // its DeviceInformationResponse ends up in the cache via UpdateDeviceList.
            this.OnRequestResponse<DeviceInformationRequest, DeviceInformationResponse>(new TransportMessage(outMessage, Guid.NewGuid().ToString(), _rabbitQueueName, typeof(DeviceInformationRequest).ToString()));
        }

        private void SubscribeToRequests()
        {
            // Handlers are keyed by the request type's full name, so senders must tag messages
            // with the same string.
            _rabbitHandler.Subscribe(typeof(GetAllDevicesInformationRequest).ToString(), OnGetAllDevicesInformationRequest);
            _rabbitHandler.Subscribe(typeof(ConfigurationInformationRequest).ToString(), OnConfigurationInformationRequest);
            _rabbitHandler.Subscribe(typeof(DeviceInformationRequest).ToString(), OnDeviceInformationRequest);
            _rabbitHandler.Subscribe(typeof(DeviceExtendedInformationRequest).ToString(), OnDeviceExtendedInformationRequest);
            _rabbitHandler.Subscribe(typeof(UseStaticIPRequest).ToString(), OnUseStaticIPRequest);
            // These two use task-returning handlers because they await the Icron publish before
            // replying.
            _rabbitHandler.SubscribeTask(typeof(ResetDeviceRequest).ToString(), OnResetDeviceRequest, true);
            _rabbitHandler.SubscribeTask(typeof(RemoveAllPairingsRequest).ToString(), OnRemoveAllPairings, true);
            _rabbitHandler.Subscribe(typeof(UseDhcpRequest).ToString(), OnUseDhcpRequest);
            _rabbitHandler.Subscribe(typeof(PairToDeviceRequest).ToString(), OnPairToDeviceRequest);
            _rabbitHandler.Subscribe(typeof(RemoveDevicePairingRequest).ToString(), OnRemoveDevicePairingRequest);
            _rabbitHandler.Subscribe(typeof(FilterStrategyRequest).ToString(), OnFilterStrategyRequest);
            _rabbitHandler.Subscribe(typeof(PingRequest).ToString(), OnPingRequest);
            // Unsolicited DeviceInformationResponse messages from the Icron side also feed the
            // cache.
            messageProcessorIcron.Subscribe(typeof(DeviceInformationResponse).ToString(), OnDeviceInformationResponse);
        }

        private void OnDeviceExtendedInformationRequest(TransportMessage obj)
        {
            this.OnRequestResponse<DeviceExtendedInformationRequest, DeviceExtendedInformationResponse>(obj);
        }

        private void OnDeviceInformationResponse(TransportMessage tm)
        {
            DeviceInformationResponse response = null;

            messageSerializerDeserializerIcron.Deserialize<DeviceInformationResponse>(Convert.ToBase64String(tm.Buffer), out response);

            if (response!=null)
            {
                UpdateDeviceList(response);
            }

            return;
        }

        private void OnConfigurationInformationRequest(TransportMessage obj)
        {
            this.OnRequestResponse<ConfigurationInformationRequest, ConfigurationInformationResponse>(obj);
        }

        private void OnGetAllDevicesInformationRequest(TransportMessage obj)
        {
            GetAllDevicesInformationRequest incomingRequest = null;

            // A request that fails to deserialize still gets the cached list, without a fresh discovery.
            _rabbitHandler.Deserialize<GetAllDevicesInformationRequest>(obj.JSON, out incomingRequest);

            if (incomingRequest != null && incomingRequest.GetFromXUSBNet)
            {
                DiscoverIcronDevicesBackground();
            }

            // Discovery above is only queued, so this snapshot holds the cache as it stood before
            // any of that discovery's replies arrive.
            GetAllDevicesInformationResponse response = new GetAllDevicesInformationResponse(dictMacAddressToDeviceInformationResponse.Values.ToList());

            _rabbitHandler.SendResponse<GetAllDevicesInformationResponse>(response, obj);
        }

        private void OnDeviceInformationRequest(TransportMessage obj)
        {
            this.OnRequestResponse<DeviceInformationRequest, DeviceInformationResponse>(obj);
        }

        private void OnFilterStrategyRequest(TransportMessage obj)
        {
            this.OnRequestResponse<FilterStrategyRequest, AcknowledgeResponse>(obj);
        }

        private void OnPingRequest(TransportMessage obj)
        {
            PingRequest incomingRequest = null;

            _rabbitHandler.Deserialize<PingRequest>(obj.JSON, out incomingRequest);

            // Unlike the generic path, a message that fails to deserialize still gets a negative
            // acknowledgement.
            if (incomingRequest == null)
            {
                _rabbitHandler.SendResponse<AcknowledgeResponse>(new AcknowledgeResponse(0, 1, 0, Commands.NEGATIVE_ACKNOWLEDGE), obj);
                return;
            }

            // Runs the external tool synchronously on this handler thread; it blocks until the
            // tool's output ends and for up to ten seconds more.
            bool success = Echo.Icron.XUSBNetHelper.Ping(incomingRequest.DestIP);

            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, this.GetType().Name, "OnPingRequest",
                                string.Format("IP {0} Response: {1}", incomingRequest.DestIP, success));

            // Starts negative and is replaced only on a successful ping.
            AcknowledgeResponse response = new AcknowledgeResponse(0, 1, 0, Commands.NEGATIVE_ACKNOWLEDGE);
            if (success)
            {
                response = new AcknowledgeResponse(0, 1, 0, Commands.ACKNOWLEDGE);
            }
            _rabbitHandler.SendResponse<AcknowledgeResponse>(response, obj);
        }

        private void OnUseStaticIPRequest(TransportMessage obj)
        {
            this.OnRequestResponse<UseStaticIPRequest, AcknowledgeResponse>(obj);
        }

        private Task OnRemoveAllPairings(TransportMessage obj)
        {
            return this.OnRequestResponseAsync<RemoveAllPairingsRequest>(obj);
        }

        private Task OnResetDeviceRequest(TransportMessage obj)
        {
            return this.OnRequestResponseAsync<ResetDeviceRequest>(obj);
        }

        private void OnUseDhcpRequest(TransportMessage tm)
        {
            UseDhcpRequest incomingRequest = null;
            string icronCommand;

            _rabbitHandler.Deserialize<UseDhcpRequest>(tm.JSON, out incomingRequest);

            // A message that fails to deserialize gets no reply at all.
            if (incomingRequest != null)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Incoming Icron request: ID {tm.CorrelationID} {tm.JSON}");

                messageSerializerDeserializerIcron.Serialize<UseDhcpRequest>(incomingRequest, out icronCommand);

                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Outgoing Icron API request: {icronCommand}");

                // Uses Publish rather than Request because no Icron reply is awaited; RunSync
                // blocks this handler until publishing finishes.
                AsyncHelper.RunSync<bool>(() => messageProcessorIcron.Publish(string.Empty, icronCommand, incomingRequest.DestIP, string.Empty, string.Empty, 0.0, 30000.0));

                // Acknowledged whatever bool Publish returned.
                AcknowledgeResponse response = new AcknowledgeResponse(0, 0, 0, Commands.ACKNOWLEDGE);

                _rabbitHandler.SendResponse<AcknowledgeResponse>(response, tm);

                // we automatically remove the entry, due to no discovery response after this packet is sent to the device
                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnUseDhcpRequest", $"Attempting to remove {incomingRequest.MacAddress.ToLower()}");
                // The key is lowercased to match how UpdateDeviceList stores entries; the removed
                // value is discarded.
                bool bVal = dictMacAddressToDeviceInformationResponse.TryRemove(incomingRequest.MacAddress.ToLower(), out DeviceInformationResponse junk);
                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnUseDhcpRequest", $"Removing {incomingRequest.MacAddress.ToLower()} was {(bVal ? string.Empty : "not ")}successful");
            }
        }

        private void OnPairToDeviceRequest(TransportMessage tm)
        {
            this.OnRequestResponse<PairToDeviceRequest, AcknowledgeResponse>(tm);
        }

        private void OnRemoveDevicePairingRequest(TransportMessage tm)
        {
            this.OnRequestResponse<RemoveDevicePairingRequest, AcknowledgeResponse>(tm);
        }

        #region Generic translation
        /// <summary>
        /// Generic Icron round trip: returns as soon as the request is sent, and the reply is
        /// handled later in a continuation. A message that fails to deserialize gets no reply.
        /// </summary>
        private void OnRequestResponse<InRequest, OutResponse>(TransportMessage tm, double delayInMillisecondsFromNow = 0.0) where InRequest:IDestIP where OutResponse:new()
        {
            InRequest incomingRequest = default(InRequest);

            _rabbitHandler.Deserialize<InRequest>(tm.JSON, out incomingRequest);

            if (incomingRequest != null)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Incoming Icron request: ID {tm.CorrelationID} {tm.JSON}");

                messageSerializerDeserializerIcron.Serialize<InRequest>(incomingRequest, out string icronCommand);

                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Outgoing Icron API request: {icronCommand}");
                
                // If the Icron request task faults, reading Result throws inside the continuation,
                // so no reply is sent and the exception stays on the continuation task.
                messageProcessorIcron.Request(string.Empty, icronCommand, incomingRequest.DestIP, string.Empty, string.Empty, delayInMillisecondsFromNow, 30000.0).ContinueWith((resultTask) => {

                    TransportMessage responseMessage = resultTask.Result;

                    OutResponse outResponse = new OutResponse();

                    messageSerializerDeserializerIcron.Deserialize<OutResponse>(Convert.ToBase64String(responseMessage.Buffer), out outResponse);

                    if (outResponse != null)
                    {
                        string json = string.Empty;

                        _rabbitHandler.Serialize<OutResponse>(outResponse, out json);

                        // Overwrites the incoming message's JSON with the response so the same
                        // message object carries the reply.
                        tm.JSON = json;

                        // Only messages with a correlation ID are answered; caching below still
                        // happens without one.
                        if (!string.IsNullOrEmpty(tm.CorrelationID))
                        {
                            _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Outgoing response: ID {tm.CorrelationID} {json}");

                            _rabbitHandler.SendResponse<OutResponse>(tm.JSON, tm.ReplyTo, tm.CorrelationID);
                        }

                        // Only DeviceInformationResponse results update the cache; other response
                        // types yield null here.
                        DeviceInformationResponse response = outResponse as DeviceInformationResponse;

                        if (response != null)
                        {
                            UpdateDeviceList(response);
                        }
                    }

                    return;
                });
            }
        }

        /// <summary>
        /// Ignores responses without a MAC, since the MAC is the cache key.
        /// </summary>
        private void UpdateDeviceList(DeviceInformationResponse r)
        {
            if (string.IsNullOrEmpty(r.MacAddress))
            {
                return;
            }

            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, this.GetType().Name, "UpdateDeviceList",
                                string.Format("MAC: {0} IP: {1} Command: {2} ", r.MacAddress, r.IP, r.Command));
            // Last writer wins; "AA:BB" and "aa:bb" map to one entry because keys are lowercased.
            dictMacAddressToDeviceInformationResponse.AddOrUpdate(r.MacAddress.ToLower(), r, (key, existingValue) =>
            {
                return r;
            });
        }

        /// <summary>
        /// Always sends an acknowledgement, negative when deserialization fails or Publish returns
        /// false, and returns the same success flag.
        /// </summary>
        private async Task<bool> OnRequestResponseAsync<InRequest>(TransportMessage tm, double delayInMillisecondsFromNow = 0.0) where InRequest:IDestIP
        {
            bool success = false;
            InRequest incomingRequest = default(InRequest);

            _rabbitHandler.Deserialize<InRequest>(tm.JSON, out incomingRequest);

            if (incomingRequest != null)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Incoming request: ID {tm.CorrelationID} {tm.JSON}");

                messageSerializerDeserializerIcron.Serialize<InRequest>(incomingRequest, out string icronCommand);

                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Outgoing Icron API request: {icronCommand}");
                
                // Success is the bool Publish reports; no Icron reply is read.
                success = await messageProcessorIcron.Publish(string.Empty, icronCommand, incomingRequest.DestIP, string.Empty, string.Empty, delayInMillisecondsFromNow, 30000.0);
            }

            AcknowledgeResponse response = new AcknowledgeResponse();
            response.Command = success ? Commands.ACKNOWLEDGE : Commands.NEGATIVE_ACKNOWLEDGE;

            string json;

            // This JSON is only traced; SendResponseAsync is given the response object itself.
            _rabbitHandler.Serialize<AcknowledgeResponse>(response, out json);

            _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, this.GetType().Name, "OnRequestResponse", $"Outgoing response: ID {tm.CorrelationID} {json}");
                
            await _rabbitHandler.SendResponseAsync<AcknowledgeResponse>(response, tm);
            return success;
        }

        #endregion

        private void DiscoverIcronDevicesBackground()
        {
            // Sends five discovery requests one second apart, about five seconds in all, on a pool
            // thread so the caller is not blocked; each call starts its own burst, even while
            // another is running.
            System.Threading.ThreadPool.QueueUserWorkItem((o) =>
            {
                for (int i = 0; i < 5; ++i)
                {
                    DoDiscoverIcronDevices();
                    System.Threading.Thread.Sleep(1000);
                }

                return;
            });
        }
    }
}
