using Echo.Messages;
using Echo.Messages.Enums;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.Responses;
using Echo.ThreadWrapper;
using Echo.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Echo.MessageProcessor
{
    public class IxtaRio : IMessageProcessor,IDisposable
    {
        private ActiveObject activeObject;

        private TcpClient tcpClient;

        private readonly Queue<TaskCompletionSource<TransportMessage>> currentTasks = new Queue<TaskCompletionSource<TransportMessage>>();
        private readonly Dictionary<int, TaskCompletionSource<TransportMessage>> pendingTasks = new Dictionary<int, TaskCompletionSource<TransportMessage>>();
        private StringBuilder responseBuilder;

        // Handling of events
        private Dictionary<string, List<MessageProcesorAction>> dictEventSubscribers;

        private ITracer tracerRabbitMQ;

        // IxtaRio Data queuing/processing
        private readonly Queue<string> _ixtaRioData = new Queue<string>();
        private readonly AutoResetEvent _ixtaRioQueueEvent = new AutoResetEvent(false);
        private readonly object _ixtaRioQueueLock = new object();
        private bool _isRunning = false;
        private Thread _ixtaRioWorkerThread = null;
        private MessageSerializerDeserializer.IxtaRio msgDeserializer = new MessageSerializerDeserializer.IxtaRio();

        public IxtaRio(ITracer tracerRabbitMQ, string hostName, int port)
        {
            string guid = string.Format("IxtaRio {0}:{1}", hostName, port);
            this.tracerRabbitMQ = tracerRabbitMQ;
            activeObject = ThreadWrapper.Helper.ResolveActiveObject(guid);

            tcpClient = new TcpClient(hostName, port);

            dictEventSubscribers = new Dictionary<string, List<MessageProcesorAction>>();

            responseBuilder = new StringBuilder();

            _isRunning = true;
            StartReceiving();

            _ixtaRioWorkerThread = new Thread(new ThreadStart(IxtaRioDataThreadWorker));
            _ixtaRioWorkerThread.Name = "Ixtario Data Process Thread";
            _ixtaRioWorkerThread.Priority = ThreadPriority.Highest;
            _ixtaRioWorkerThread.IsBackground = true;
            _ixtaRioWorkerThread.Start();
        }

        private void IxtaRioDataThreadWorker()
        {
            while (_isRunning)
            {
                try
                {
                    // The count is read outside the lock. A missed signal only costs one extra
                    // loop pass, because the count is checked again under the lock before
                    // dequeuing.
                    if (_ixtaRioData.Count == 0)
                    {
                        // Disposal and the receive path both Set this event. Without the
                        // _isRunning check below, a wake-up for shutdown would go on to process
                        // data after the transport has closed.
                        _ixtaRioQueueEvent.WaitOne();

                        if (!_isRunning)
                            break;
                    }

                    // The lock is held while the response is handled, so the receive callback
                    // cannot enqueue during that time. A subscriber that blocks here also stalls
                    // incoming data.
                    lock (_ixtaRioQueueLock)
                    {
                        if (_ixtaRioData.Count > 0)
                        {
                            var bytes = _ixtaRioData.Dequeue();
                            DoResponseArrived(bytes);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug(nameof(IxtaRioDataThreadWorker), ex);
                }
            }
        }

        /// <summary>
        /// Appends the new chunk to any partial line kept from the last call and returns only lines
        /// ended by "\r\n". Example: held "{\"a\":1" plus incoming "}\r\n{\"b\"" returns one line
        /// "{\"a\":1}" and keeps "{\"b\"" for the next call. Only the receive callback calls this,
        /// so the builder is touched by one chain of receives at a time.
        /// </summary>
        private List<string> BuildCompleteResponses(string rxData)
        {
            responseBuilder.Append(rxData);
            string responseCurrent = responseBuilder.ToString();

            // Split the responses into seperate strings
            List<string> responses = responseCurrent.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            responseBuilder.Clear();

            // If the response does not end in the JSON ending sequence, then it only a fraction of the complete response
            // so we keep then un-parsed until we receive the rest
            if (!responseCurrent.EndsWith("\r\n"))
            {
                // On this path the text did not end in "\r\n", so the last split entry is the
                // unfinished line. It goes back into the builder ahead of the next chunk.
                responseBuilder.Append(responses.Last()); // Add teh final un-parseable portion back to the builder
                responses.RemoveAt(responses.Count - 1); // Remove the last response string
            }

            return responses;
        }

        private void Debug(string functionName, string message, params object[] args)
        {
            Console.WriteLine(message, args);
            tracerRabbitMQ.Debug(GetType().Name, functionName, message, args);
        }

        private void Debug(string functionName, Exception ex)
        {
            tracerRabbitMQ.Debug(GetType().Name, functionName, ex);
            Console.WriteLine(ex);
        }

        /// <summary>
        /// Since the callbacks can block, all data retrieved from the server is put in a queue
        /// so that we can process it more efficiently 
        /// 
        /// </summary>
        private bool DoResponseArrived(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                Debug(nameof(DoResponseArrived), "JSON provided was empty");
                return false;
            }

            EventsResponse response = null;

            msgDeserializer.Deserialize(json, out response);

            if (response == null)
            {
                Debug(nameof(DoResponseArrived), "Failed to deserialize IxtaRio response message: {0}", json);
                return false;
            }

            // A notification event that carries a request ID found in pendingTasks causes a
            // "request <id>" command to be published. Those events are then taken out of the
            // response object before subscribers run. The message handed to subscribers is built
            // from the raw json, so it still contains them.
            if (response.Status == Response.Statuses.NOTIFICATION)
            {
                // Fire any subscriber notification
                // We do not support ACK of notification message but instead fire the event and return a completed task immediately.
                // This is to avoid excessive memory usage in TaskCompletionSource queue and avoid an increase in latency of server responses
                // to requests
                // Any belated ACK response message received from IxtaRio would be dropped as the current task queue
                // would be empty.
                string eventName = "NOTIFICATION";

                List<EventObject> requestCompletionNotificationEvents = 
                    response.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.REQUEST_COMPLETE).ToList();

                if (requestCompletionNotificationEvents != null)
                {
                    ProcessRequestCompletionEvents(requestCompletionNotificationEvents);

                    // Remove these events to prevent spamming our subscribers
                    foreach (var e in requestCompletionNotificationEvents)
                    {
                        response.ResponseResult.Events.Remove(e);
                    }
                }
                    
                TransportMessage message = new TransportMessage(json, string.Empty, string.Empty, eventName);

                // The key checked is always "NOTIFICATION". Subscribers that ask for completion
                // are awaited one after another on this worker thread, which holds up every later
                // reply.
                if (!string.IsNullOrEmpty(eventName) && dictEventSubscribers.ContainsKey(eventName))
                {
                    foreach (MessageProcesorAction action in dictEventSubscribers[eventName])
                    {
                        if (action.WaitForTaskCompletion)
                        {
                            action.Run(message).Wait();
                        }
                        else
                        {
                            action.Run(message);
                        }
                    }
                }
                else // No event handler, so don't send notification request response/ACK
                {
                    // This path returns before the final return, so no ACK is produced for a
                    // notification that nobody has subscribed to.
                    Debug(nameof(DoResponseArrived), "Unknown message {0}", message);
                    return true;
                }
            }
            else if (response.Status == Response.Statuses.SUCCESS || response.Status == Response.Statuses.ERROR ||
                     response.Status == Response.Statuses.TIMEOUT)
            {
                // We have received a response to a message in which we have already dequeued the tasks
                TransportMessage transportMsg = new TransportMessage(json, string.Empty, string.Empty, string.Empty);

                // A reply whose ID was recorded from an earlier AckPending reply completes that
                // stored task. Any other reply falls back to the oldest task sent, on the
                // assumption that replies come back in send order.
                if (pendingTasks.ContainsKey(response.RequestID))
                {
                    var pendingTask = pendingTasks[response.RequestID];
                    pendingTasks.Remove(response.RequestID);
                    pendingTask.TrySetResult(transportMsg);
                }
                else if (currentTasks.Count > 0)
                {
                    currentTasks.Dequeue().TrySetResult(transportMsg);
                }
                else
                {
                    Debug(nameof(DoResponseArrived), "Failed to locate a pending or current task to associate with completed request ID {0}", response.RequestID);
                }
            }
            else if (response.Status == Response.Statuses.PROCESSING)
            {
                // The first reply to a request only carries its ID. The oldest waiting request is
                // moved to pendingTasks under that ID so the final reply can be matched to it.
                // Dictionary.Add throws on a duplicate ID; the worker loop catches and logs that
                // exception.
                if (currentTasks.Count > 0)
                {
                    var task = currentTasks.Dequeue();

                    pendingTasks.Add(response.RequestID, task);
                }
                else
                {
                    Debug(nameof(DoResponseArrived), "Failed to dequeue a current message to cache for processing task with ID {0}", response.RequestID);
                }
            }
            else
            {
                Debug(nameof(DoResponseArrived), "Unsupported message type of {0}.  Dropping message...", response.Status);
            }

            return true;
        }

        private void ProcessRequestCompletionEvents(IEnumerable<EventObject> completionEvents)
        {
            if (completionEvents != null)
            {
                foreach (var completedEvent in completionEvents)
                {
                    // An event with no request ID is treated as ID 0. It matches a pending task
                    // only if a request was actually registered under 0.
                    var requestId = completedEvent.RequestID.HasValue ? completedEvent.RequestID.Value : 0;

                    if (pendingTasks.ContainsKey(requestId))
                    {
                        Publish(null, $"request {requestId}", null, null, null);
                    }
                }
            }
        }


        /// <summary>
        /// Each completed receive posts its lines to the worker queue and starts the next receive
        /// with the same buffer. A zero-byte read means the peer closed the connection, so no
        /// further receive is started. Any exception closes the transport.
        /// </summary>
        private void OnReceiveComplete(IAsyncResult ar)
        {
            byte[] recvBuffer = (byte[])ar.AsyncState;

            try
            {
                var currentRecvSize = tcpClient.Client.EndReceive(ar);

                if (currentRecvSize != 0)
                {
                    // ASCII decoding turns non-ASCII bytes into '?'. Each chunk is decoded on its
                    // own, and multi-byte sequences are not kept across chunks.
                    var userDataReceived = BuildCompleteResponses(Encoding.ASCII.GetString(recvBuffer, 0, currentRecvSize));

                    // We got some data in the pipe
                    lock (_ixtaRioQueueLock)
                    {
                        foreach (var recvData in userDataReceived)
                        {
                            _ixtaRioData.Enqueue(recvData);
                        }
                    }

                    // Set is called after the lock is released, so the worker can take the lock
                    // right away once it wakes.
                    _ixtaRioQueueEvent.Set();

                    // Start waiting for the next data
                    StartReceiving(recvBuffer);
                }
            }
            catch (Exception ex)
            {
                Debug(nameof(OnReceiveComplete), ex);

                // Client has disconnected from the server
                CloseTranport();
            }
        }

        /// <summary>
        /// Clearing _isRunning does not wake the worker from WaitOne. It exits on its next wake-up,
        /// or when Dispose sets the event.
        /// </summary>
        private void CloseTranport()
        {
            if (tcpClient == null)
                return;

            try
            {
                _isRunning = false; // exit worker thread processing

                // Now close the connection
                tcpClient.Close();
            }
            catch (Exception ex)
            {
                Debug(nameof(CloseTranport), ex);
            }

            tcpClient = null;
        }

        /// <summary>
        /// Subscription changes run on the active object, so the list is changed in order with
        /// other queued work on this object.
        /// </summary>
        public void SubscribeTask(string eventName, Func<TransportMessage, Task> actionTask, bool waitForTaskCompletion = true)
        {
            activeObject.Enqueue(() => 
            {
                if (!dictEventSubscribers.ContainsKey(eventName) || dictEventSubscribers[eventName] == null)
                {
                    dictEventSubscribers[eventName] = new List<MessageProcesorAction>();
                }

                dictEventSubscribers[eventName].Add(new MessageProcesorAction(actionTask, waitForTaskCompletion));

                return true;
            });
        }

        public void Subscribe(string eventName, Action<TransportMessage> action)
        {
            activeObject.Enqueue(() => 
            {
                if (!dictEventSubscribers.ContainsKey(eventName) || dictEventSubscribers[eventName] == null)
                {
                    dictEventSubscribers[eventName] = new List<MessageProcesorAction>();
                }

                dictEventSubscribers[eventName].Add(new MessageProcesorAction(action));

                return true;
            });
        }

        public void Unsubscribe(string eventName, Action<TransportMessage> action)
        {
            activeObject.Enqueue(() =>
            {
                if (dictEventSubscribers.ContainsKey(eventName))
                {
                    // ToList takes a copy first, so removing entries does not alter the sequence
                    // being enumerated. Only an entry holding the same delegate instance, or one
                    // that compares equal to it, is removed.
                    foreach (var subscriber in dictEventSubscribers[eventName].Where(a => a.Action == action).ToList()) // Get a copy so that the removal onSubscriber
                    {
                        dictEventSubscribers[eventName].Remove(subscriber);
                    }
                }

                return true;
            });
        }

        public void UnsubscribeTask(string eventName, Func<TransportMessage, Task> actionTask)
        {
            activeObject.Enqueue(() =>
            {
                if (dictEventSubscribers.ContainsKey(eventName))
                {
                    foreach (var subscriber in dictEventSubscribers[eventName].Where(a => a.ActionTask == actionTask).ToList()) // Get a copy so that the removal onSubscriber
                    {
                        dictEventSubscribers[eventName].Remove(subscriber);
                    }
                }

                return true;
            });
        }

        public string QueueName
        {
            get { return null; }
        }

        /// <summary>
        /// This always reports true, whatever the socket state.
        /// </summary>
        public bool Connected => true;

        /// <summary>
        /// Commands sent here end in "\n" only, while DoRequest ends them in "\r\n". No task is
        /// queued, so the returned task completes once the bytes are written, not when a reply
        /// arrives. If Send throws, tcs is never completed.
        /// </summary>
        public Task<bool> Publish(string eventName, string cmd, string destinationRoutingKey, string replyTo, string correlationID, double delayInMillisecondsFromNow = 0, double requestProcessingTimeoutInMilliseconds = 30000)
        {
            var tcs = new TaskCompletionSource<bool>();

            activeObject.Enqueue(() =>
            {
                cmd = cmd.Trim() + "\n";

                // Encoding.GetBytes never returns null, so the check below never bails out.
                Byte[] bytesSent = Encoding.ASCII.GetBytes(cmd.Replace("\0xFF", "\0xFF\0xFF"));

                if (bytesSent == null)
                    return false;

                int nBytesToSend = bytesSent.Length;
                int nTotalBytesSent = 0;

                // Send the entire message.
                // Stay inside this while loop while any part of the message still needs to be sent  
                // The only way to get out of send routine is if all the bytes have been sent 
                // or if there is an exception caught
                while (nBytesToSend > 0)
                {
                    // Socket.Send can write fewer bytes than asked. The loop resends from the
                    // offset until the whole buffer has gone out. Example: with 100 bytes and a
                    // first send of 60, the next call sends 40 starting at offset 60.
                    int nBytesSent = tcpClient.Client.Send(bytesSent, nTotalBytesSent,
                                             bytesSent.Length - nTotalBytesSent,
                                             SocketFlags.None);

                    // Subtract the number of bytes just sent from the total
                    nBytesToSend -= nBytesSent;
                    nTotalBytesSent += nBytesSent;
                }

                tcs.SetResult(true);

                return true;

            });

            return tcs.Task;
        }

        /// <summary>
        /// When no buffer is passed, a new 8192-byte buffer is made. That buffer then travels as
        /// AsyncState and is reused for every later receive.
        /// </summary>
        private void StartReceiving(byte[] buffer = null)
        {
            if (buffer == null)
                buffer = new byte[8192];

            tcpClient.Client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, OnReceiveComplete, buffer);
        }

        /// <summary>
        /// The returned task completes only when DoResponseArrived matches a reply.
        /// requestProcessingTimeoutInMilliseconds is not applied anywhere here. A positive delay
        /// schedules the send on the active object instead of enqueuing it right away.
        /// </summary>
        public Task<TransportMessage> Request(string requestType, string cmd, string destinationRoutingKey, string replyTo, string correlationID, 
                                              double delayInMillisecondsFromNow = 0, double requestProcessingTimeoutInMilliseconds = 30000)
        {
            var tcs = new TaskCompletionSource<TransportMessage>();

            if (delayInMillisecondsFromNow > 0)
            {
                activeObject.Schedule(() =>
                {
                    return DoRequest(tcs, requestType, cmd, destinationRoutingKey, replyTo, correlationID);
                }, delayInMillisecondsFromNow);
            }
            else
            {
                activeObject.Enqueue(() =>
                {
                    return DoRequest(tcs, requestType, cmd, destinationRoutingKey, replyTo, correlationID);
                });
            }

            return tcs.Task;
        }

        private bool DoRequest(TaskCompletionSource<TransportMessage> tcs, string requestType, string cmd, string destinationRoutingKey, string replyTo, string correlationID)
        {
            // The task is queued before any bytes go out. This keeps queue order the same as send
            // order, so a fast reply cannot arrive before its task is waiting. If the send throws,
            // the task stays queued and will take the next unmatched reply.
            currentTasks.Enqueue(tcs);

            cmd = cmd.Trim() + "\r\n";

            Byte[] bytesSent = Encoding.ASCII.GetBytes(cmd.Replace("\0xFF", "\0xFF\0xFF"));

            if (bytesSent == null)
                return false;

            int nBytesToSend = bytesSent.Length;
            int nTotalBytesSent = 0;

            // Send the entire message.
            // Stay inside this while loop while any part of the message still needs to be sent  
            // The only way to get out of send routine is if all the bytes have been sent 
            // or if there is an exception caught
            while (nBytesToSend > 0)
            {
                int nBytesSent = tcpClient.Client.Send(bytesSent, nTotalBytesSent,
                                         bytesSent.Length - nTotalBytesSent,
                                         SocketFlags.None);

                // Subtract the number of bytes just sent from the total
                nBytesToSend -= nBytesSent;
                nTotalBytesSent += nBytesSent;
            }

            return true;
        }

        #region IDispose
        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~IxtaRio()
        {
            Dispose(false);
        }

        // If disposing equals true, dispose all managed
        // and unmanaged resources.
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    _isRunning = false; // Now close the connection
                    tcpClient?.Close();
                    tcpClient = null;

                    try
                    {
                        if (_ixtaRioWorkerThread != null)
                        {
                            // Wakes the worker so it sees _isRunning as false and exits. It gets
                            // up to 10 seconds to do so before Abort is tried; on .NET Core, Abort
                            // throws and the exception is swallowed.
                            _ixtaRioQueueEvent.Set();

                            if (!_ixtaRioWorkerThread.Join(10000))
                                _ixtaRioWorkerThread.Abort();
                        }
                    }
                    catch (Exception) { }
                    finally
                    {
                        _ixtaRioWorkerThread = null;
                    }

                    // The active object is disposed last, after the socket has closed and the
                    // worker has stopped, so any queued sends fail against a null client.
                    activeObject.Dispose();
                    activeObject = null;
                }
                
                // Note disposing has been done.
                _disposed = true;
            }
        }

        // To detect redundant calls
        private bool _disposed = false;
        #endregion
    }
}
