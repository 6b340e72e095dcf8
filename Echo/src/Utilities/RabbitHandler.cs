/*
 * Sits between typed application code and an IMessageProcessor: objects are turned into JSON, sent
 * on the processor's own queue with the .NET type name as the routing key, and replies come back
 * as TransportMessage JSON that is deserialized into the requested type. Concurrent asynchronous
 * requests with the same type and JSON share one bus call through a lock-guarded dictionary of
 * pending tasks. Subscriptions are passed through to the processor and also kept locally, so
 * Dispose can unsubscribe the same delegates before it disposes the processor and then the tracer.
 * All tracing goes through Trace, which selects an ITracer method from a TraceType.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Echo.Extensions.Utilities;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Newtonsoft.Json;

namespace Echo.Utilities
{
    /// <summary>
    /// Wraps an IMessageProcessor with typed serialization and tracing, and remembers subscriptions
    /// so Dispose can remove them.
    /// </summary>
    public class RabbitHandler : IDisposable
    {
        /// <summary>
        /// Set by the constructor and set to null by Dispose, so Tracer returns null after
        /// disposal.
        /// </summary>
        private ITracer _tracer;
        public ITracer Tracer
        {
            get
            {
                return _tracer;
            }
        }

        /// <summary>
        /// Reads the processor's state on each access; nothing is cached here.
        /// </summary>
        public bool Connected
        {
            get
            {
                return _messageProcessor.Connected;
            }
        }

        /// <summary>
        /// Every request, publish and subscription goes through this processor, and Dispose
        /// disposes it.
        /// </summary>
        private IMessageProcessor _messageProcessor;
        private IMessageSerializerDeserializer _messageSerializerDeserializer;
        /// <summary>
        /// Used as the class name in this handler's own trace calls; TraceError and TraceFatal take
        /// their class name from the caller instead.
        /// </summary>
        private string _className;
        /// <summary>
        /// Keyed by the hash of request type and JSON, so identical requests in flight share one
        /// bus call.
        /// </summary>
        private Dictionary<int, Task<TransportMessage>> _pendingRequests = new Dictionary<int, Task<TransportMessage>>();
        /// <summary>
        /// Stores the exact delegate each event name was registered with, so Dispose can hand the
        /// same instance back to Unsubscribe; the task dictionary below is separate, so one name
        /// may appear in both.
        /// </summary>
        private Dictionary<string, Action<TransportMessage>> _subscriptions;
        private Dictionary<string, Func<TransportMessage, Task>> _taskSubscriptions;
        /// <summary>
        /// Guards only _pendingRequests; the subscription dictionaries are not locked.
        /// </summary>
        private object _pendingRequestsLock = new object();


        /// <summary>
        /// Selects which ITracer method Trace calls.
        /// </summary>
        public enum TraceType
        {
            Debug,
            Error,
            Fatal,
            Info,
            Trace
        }


        /// <summary>
        /// Stores the arguments as given, without null checks; the processor and tracer then belong
        /// to this handler.
        /// </summary>
        public RabbitHandler(string className, ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            _className = className;
            _tracer = tracer;
            _messageProcessor = messageProcessor;
            _messageSerializerDeserializer = messageSerializerDeserializer;
            _subscriptions = new Dictionary<string, Action<TransportMessage>>();
            _taskSubscriptions = new Dictionary<string, Func<TransportMessage, Task>>();
        }


        /// <summary>
        /// Dictionary.Add throws on a duplicate event name, before the bus subscription is made.
        /// </summary>
        public void Subscribe(string eventName, Action<TransportMessage> action)
        {
            _subscriptions.Add(eventName, action);
            _messageProcessor.Subscribe(eventName, action);
        }


        /// <summary>
        /// Works like Subscribe but for handlers that return a Task; waitForTaskCompletion is
        /// passed to the processor unchanged.
        /// </summary>
        public void SubscribeTask(string eventName, Func<TransportMessage, Task> action, bool waitForTaskCompletion = true)
        {
            _taskSubscriptions.Add(eventName, action);
            _messageProcessor.SubscribeTask(eventName, action, waitForTaskCompletion);
        }


        /// <summary>
        /// Returns the raw TransportMessage task without deserializing it; the type name is used
        /// both as the routing key and as the type argument, and the delay is zero.
        /// </summary>
        public Task<TransportMessage> DoRequest<InRequest>(InRequest request)
        {
            _messageSerializerDeserializer.Serialize<InRequest>(request, out string json);

            Trace(TraceType.Trace, _className, "DoRequest", $"Request of {typeof(InRequest)} for {_messageProcessor.QueueName}: {json}");

            // This overload has a fixed 30000 ms timeout and does not join the deduplicated
            // pending requests.
            return _messageProcessor.Request(typeof(InRequest).ToString(), json, typeof(InRequest).ToString(), _messageProcessor.QueueName, string.Empty, 0, 30000);
        }


        /// <summary>
        /// Converts between two request types by round-tripping through JSON, so they need matching
        /// property names.
        /// </summary>
        public OutResponse DoRequest<InRequestA, InRequestB, OutResponse>(InRequestA inRequestA, int delay = 0, int timeout = 30000)
        {
            _messageSerializerDeserializer.Serialize<InRequestA>(inRequestA, out string jsonInRequestA);
            // Any property of InRequestA with no matching property on InRequestB is lost here.
            _messageSerializerDeserializer.Deserialize<InRequestB>(jsonInRequestA, out InRequestB inRequestB);
            return DoRequest<InRequestB, OutResponse>(inRequestB, delay, timeout);
        }


        /// <summary>
        /// Synchronous form of DoRequestAsync, with the same defaults and the same sharing of
        /// identical pending requests.
        /// </summary>
        public OutResponse DoRequest<InRequest, OutResponse>(InRequest request, int delay = 0, int timeout = 30000)
        {
            // Blocks the calling thread until the asynchronous request completes.
            return AsyncHelper.RunSync(() => DoRequestAsync<InRequest, OutResponse>(request, delay, timeout));
        }


        /// <summary>
        /// Serializes the request, hashes it, and either registers a new pending entry or joins an
        /// existing one; only the registering caller sends, and then every caller awaits the shared
        /// task and deserializes the reply separately, so each gets its own OutResponse instance.
        /// </summary>
        public async Task<OutResponse> DoRequestAsync<InRequest, OutResponse>(InRequest request, int delay = 0, int timeout = 30000)
        {
            _messageSerializerDeserializer.Serialize<InRequest>(request, out string json);

            // String.GetHashCode can collide, so two different requests could share a response. On
            // .NET Core the hash also varies per process.
            int hash = $"{typeof(InRequest)}-{json}".GetHashCode();
            // Stays null for a caller that joined an existing entry; a non-null value marks this
            // caller as the one that sends.
            TaskCompletionSource<TransportMessage> tcs = null;

            Task<TransportMessage> taskRequest;

            lock (_pendingRequestsLock)
            {
                // Only the first caller creates the completion source and sends; later identical
                // callers wait on its task.
                if (_pendingRequests.ContainsKey(hash) == false)
                {
                    tcs = new TaskCompletionSource<TransportMessage>();
                    _pendingRequests.Add(hash, tcs.Task);
                }
                // Read inside the same lock as the check, so the sender's finally block cannot
                // remove the entry between the check and the read.
                taskRequest = _pendingRequests[hash];
            }

            if (tcs != null)
            {
                Trace(TraceType.Trace, _className, "DoRequestAsync", $"Request of {typeof(InRequest)} for {_messageProcessor.QueueName}: {json}");

                TransportMessage tm;
                try
                {
                    // Only the first caller's delay and timeout take effect; identical callers
                    // that join later have theirs ignored.
                    tm = await _messageProcessor.Request(typeof(InRequest).ToString(), json, typeof(InRequest).ToString(), _messageProcessor.QueueName, string.Empty, delay, timeout)
                        .ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Identical callers waiting on this request fail with it too.
                    tcs.TrySetException(ex);
                    // The sender gets the exception here and never reaches the shared await below.
                    throw;
                }
                finally
                {
                    // Removed before the result is set, so a request that arrives after completion
                    // (or after a failure) sends anew.
                    lock (_pendingRequestsLock)
                    {
                        _pendingRequests.Remove(hash);
                    }
                }

                // Example: A registers and sends, and B joins with the same hash; when the reply
                // arrives A removes the entry and sets the result, so A and B both read the same
                // TransportMessage, while C, arriving after removal, sends a new request.
                tcs.TrySetResult(tm);
            }

            // For a caller that joined, a faulted shared task rethrows the sender's exception at
            // this await.
            TransportMessage outTm = await taskRequest;
            _messageSerializerDeserializer.Deserialize<OutResponse>(outTm.JSON, out OutResponse outResponse);
            return outResponse;
        }


        /// <summary>
        /// Used on the receiving side: it deserializes the incoming JSON and traces only when the
        /// result is not null, so a null result is returned without a trace.
        /// </summary>
        public InRequest OnRequestResponse<InRequest>(TransportMessage tm)
        {
            _messageSerializerDeserializer.Deserialize<InRequest>(tm.JSON, out InRequest request);
            if (request != null)
            {
                Trace(TraceType.Trace, _className, "OnRequestResponse", $"Incoming request {request}: ID {tm.CorrelationID} ReplyTo {tm.ReplyTo} {tm.JSON}");
            }
            return request;
        }


        /// <summary>
        /// Uses the configured serializer; the overload below uses Newtonsoft directly.
        /// </summary>
        public void FanoutMessage<Message>(Message message)
        {
            _messageSerializerDeserializer.Serialize<Message>(message, out string json);
            FanoutMessage<Message>(json);
        }


        /// <summary>
        /// Skips the configured serializer so the given converters apply, which means the JSON can
        /// differ from what the other overload produces.
        /// </summary>
        public void FanoutMessage<Message>(Message message, params JsonConverter[] jsonConverters)
        {
            string json = JsonConvert.SerializeObject(message, jsonConverters);
            FanoutMessage<Message>(json);
        }


        /// <summary>
        /// The JSON is taken as already serialized; Message is used only for its type name as the
        /// routing key.
        /// </summary>
        public void FanoutMessage<Message>(string json)
        {
            Trace(TraceType.Trace, _className, "FanoutMessage", $"Fanning out {typeof(Message)}: {json}");
            // Empty reply-to and correlation ID mark this as a broadcast rather than a reply.
            _messageProcessor.Publish(typeof(Message).ToString(), json, typeof(Message).ToString(), string.Empty, string.Empty, 0, 30000);
        }


        /// <summary>
        /// Builds a TransportMessage only to carry replyTo and correlationID into the next
        /// overload; its other two fields are empty strings.
        /// </summary>
        public void SendResponse<TResponse>(TResponse response, string replyTo, string correlationID)
        {
            this.SendResponse<TResponse>(response, new TransportMessage(string.Empty, correlationID, replyTo, string.Empty));
        }


        /// <summary>
        /// Copies the incoming message's ReplyTo and CorrelationID into the publish, so the reply
        /// goes where the request asked.
        /// </summary>
        public void SendResponse<TResponse>(TResponse response, TransportMessage tm)
        {
            _messageSerializerDeserializer.Serialize<TResponse>(response, out string json);
            this.SendResponse<TResponse>(json, tm.ReplyTo, tm.CorrelationID);
        }


        /// <summary>
        /// Fire-and-forget: the result and any exception from publishing are dropped.
        /// </summary>
        public void SendResponse<TResponse>(string json, string replyTo, string correlationID)
        {
            SendResponseAsync<TResponse>(json, replyTo, correlationID)
                .ContinueWith(result =>
                {
                });
        }


        /// <summary>
        /// Serializes with Newtonsoft and the given converters, then calls the string overload, so
        /// the configured serializer is not used.
        /// </summary>
        public void SendResponse<Message>(Message message, string replyTo, string correlationID, params JsonConverter[] jsonConverter)
        {
            string json = JsonConvert.SerializeObject(message, jsonConverter);
            SendResponse<Message>(json, replyTo, correlationID);
        }


        public async Task<bool> SendResponseAsync<TResponse>(TResponse response, TransportMessage tm)
        {
            _messageSerializerDeserializer.Serialize<TResponse>(response, out string json);
            return await SendResponseAsync<TResponse>(json, tm.ReplyTo, tm.CorrelationID);
        }


        /// <summary>
        /// Returns whatever bool the processor's Publish yields; the Task-returning overloads let
        /// callers observe that result and any exception.
        /// </summary>
        public async Task<bool> SendResponseAsync<TResponse>(string json, string replyTo, string correlationID)
        {
            Trace(TraceType.Trace, _className, "SendResponseAsync", $"Sending response {typeof(TResponse)}: ReplyTo {replyTo} CorrelationID {correlationID}: {json}");

            return await _messageProcessor.Publish(typeof(TResponse).ToString(), json, typeof(TResponse).ToString(), replyTo, correlationID, 0, 30000);
        }


        /// <summary>
        /// Passes straight through to the configured serializer, so callers decode JSON the same
        /// way this handler does.
        /// </summary>
        public void Deserialize<Message>(string json, out Message message)
        {
            _messageSerializerDeserializer.Deserialize<Message>(json, out message);
        }


        public void Serialize<Message>(Message message, out string json)
        {
            _messageSerializerDeserializer.Serialize<Message>(message, out json);
        }


        /// <summary>
        /// ex.ToString keeps the stack trace and inner exceptions in the traced message.
        /// </summary>
        public void TraceError(string className, string functionName, Exception ex)
        {
            Trace(TraceType.Error, className, functionName, ex.ToString());
        }


        public void TraceFatal(string className, string functionName, Exception ex)
        {
            Trace(TraceType.Fatal, className, functionName, ex.ToString());
        }


        /// <summary>
        /// Passes a null args array to the five-argument overload.
        /// </summary>
        public void Trace(TraceType traceType, string className, string functionName, string message)
        {
            Trace(traceType, className, functionName, message, null);
        }


        /// <summary>
        /// A null tracer is tolerated, so tracing becomes a no-op after Dispose.
        /// </summary>
        public void Trace(TraceType traceType, string className, string functionName, string message, params object[] args)
        {
            // A value outside the enum falls to default and traces nothing.
            switch (traceType)
            {
                case TraceType.Debug:
                    _tracer?.Debug(className, functionName, message, args);
                    break;
                case TraceType.Error:
                    _tracer?.Error(className, functionName, message, args);
                    break;
                case TraceType.Fatal:
                    _tracer?.Fatal(className, functionName, message, args);
                    break;
                case TraceType.Info:
                    _tracer?.Info(className, functionName, message, args);
                    break;
                case TraceType.Trace:
                    _tracer?.Trace(className, functionName, message, args);
                    break;
                default:
                    break;
            }
        }


        #region IDisposable Support
        /// <summary>
        /// Makes a second call to Dispose do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Removes every recorded subscription before disposing the processor. The processor and
        /// tracer are owned, so they are disposed here too.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_messageProcessor != null)
                    {
                        // Passes back the same delegate instances that were registered, one call
                        // per recorded event name.
                        foreach (KeyValuePair<string, Action<TransportMessage>> kvpS in _subscriptions)
                        {
                            _messageProcessor.Unsubscribe(kvpS.Key, kvpS.Value);
                        }

                        foreach (KeyValuePair<string, Func<TransportMessage, Task>> kvpT in _taskSubscriptions)
                        {
                            _messageProcessor.UnsubscribeTask(kvpT.Key, kvpT.Value);
                        }

                        // Called only after every recorded subscription has been removed.
                        _messageProcessor.Dispose();
                        _messageProcessor = null;
                    }

                    if (_tracer != null)
                    {
                        _tracer.Dispose();
                        _tracer = null;
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Only disposing == true is ever used; there is no finalizer here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
