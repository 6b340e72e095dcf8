using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Echo.Messages.Responses;
using Echo.ThreadWrapper;
using Echo.Tracing;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace Echo.MessageProcessor
{
    /// <summary>
    /// Request/reply and fan-out over one exchange of a RabbitMQ broker. Every instance has its own
    /// exclusive queue, bound once per routing key, so each process sees every message it binds.
    /// A delivery whose correlation id belongs to a waiting request completes that request, unless
    /// it has the type that request was sent as (the request itself coming back); any other
    /// delivery goes to the subscribers of its type, on this instance's worker thread.
    /// </summary>
    public class RabbitMQ : IMessageProcessor, IDisposable
    {
        public const string USER_NAME = "echo";

        private ITracer traceToNLog;
        private ActiveObject activeObject;
        private IConnection connection;
        private IModel channel;
        private readonly object channelLock = new object();
        private readonly string exchange;
        private readonly string queueName = string.Empty;

        private readonly ConcurrentDictionary<string, TaskCompletionSource<TransportMessage>> dictWaitingRequests = new ConcurrentDictionary<string, TaskCompletionSource<TransportMessage>>();
        private readonly Dictionary<string, List<MessageProcesorAction>> dictEventSubscribers = new Dictionary<string, List<MessageProcesorAction>>();

        public RabbitMQ(string hostName, string exchange, string exchangeType, List<string> routingKeys, string password,
            int requestedConnectionTimeout = 30000, bool publishOnly = false, bool allowSelfSigned = true, string localIP = "")
        {
            this.exchange = exchange;
            string prefixName = string.Format("RabbitMQ {0} {1}", hostName, exchange);
            this.traceToNLog = new NLogWriter("RabbitMQ");
            this.activeObject = Helper.ResolveActiveObject(prefixName);

            var factory = new ConnectionFactory
            {
                HostName = hostName,
                UserName = USER_NAME,
                Password = password ?? string.Empty,
                RequestedConnectionTimeout = TimeSpan.FromMilliseconds(requestedConnectionTimeout),
            };
            factory.Ssl.AcceptablePolicyErrors = allowSelfSigned ? SslPolicyErrors.RemoteCertificateChainErrors | SslPolicyErrors.RemoteCertificateNameMismatch : SslPolicyErrors.None;
            if (!string.IsNullOrEmpty(localIP))
            {
                // Leave from the given local address.
                factory.SocketFactory = family =>
                {
                    ITcpClient client = ConnectionFactory.DefaultSocketFactory(family);
                    client.Client.Bind(new IPEndPoint(IPAddress.Parse(localIP), 0));
                    return client;
                };
            }

            try
            {
                connection = factory.CreateConnection();
                channel = connection.CreateModel();
                channel.ExchangeDeclare(exchange, exchangeType, true, false, null);

                if (!publishOnly)
                {
                    queueName = channel.QueueDeclare(string.Empty, false, true, true, null).QueueName;
                    foreach (string routingKey in routingKeys ?? new List<string>())
                    {
                        channel.QueueBind(queueName, exchange, routingKey, null);
                    }

                    var consumer = new EventingBasicConsumer(channel);
                    consumer.Received += OnReceived;
                    channel.BasicConsume(queueName, true, consumer);
                }
            }
            catch (Exception ex)
            {
                Debug("RabbitMQ", ex);
            }
        }

        public bool Connected
        {
            get { return connection != null && connection.IsOpen; }
        }

        public string QueueName
        {
            get { return queueName; }
        }

        public Task<TransportMessage> Request(string requestType, string json, string destinationRoutingKey, string replyTo, string correlationID, double delayInMillisecondsFromNow = 0.0, double requestProcessingTimeoutInMilliseconds = 30000.0)
        {
            // The type sent is kept as the task's state, so the request coming back is not taken as its reply.
            var tcs = new TaskCompletionSource<TransportMessage>(requestType, TaskCreationOptions.RunContinuationsAsynchronously);
            string id = string.IsNullOrEmpty(correlationID) ? Guid.NewGuid().ToString() : correlationID;
            dictWaitingRequests[id] = tcs;

            Func<bool> send = () =>
            {
                if (!Send(requestType, json, destinationRoutingKey, replyTo, id))
                {
                    CompleteWithTimeOut(id, replyTo, requestType);
                    return false;
                }

                var timer = new Timer(_ => CompleteWithTimeOut(id, replyTo, requestType), null, (long)Math.Max(1, requestProcessingTimeoutInMilliseconds), Timeout.Infinite);
                tcs.Task.ContinueWith(t => timer.Dispose());
                return true;
            };

            if (delayInMillisecondsFromNow > 0)
            {
                activeObject.Schedule(send, delayInMillisecondsFromNow);
            }
            else
            {
                send();
            }

            return tcs.Task;
        }

        public Task<bool> Publish(string eventName, string json, string destinationRoutingKey, string replyToQueue, string correlationID, double delayInMillisecondsFromNow = 0, double requestProcessingTimeoutInMilliseconds = 30000)
        {
            if (delayInMillisecondsFromNow > 0)
            {
                var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                activeObject.Schedule(() =>
                {
                    bool sent = Send(eventName, json, destinationRoutingKey, replyToQueue, correlationID);
                    tcs.SetResult(sent);
                    return sent;
                }, delayInMillisecondsFromNow);
                return tcs.Task;
            }

            return Task.FromResult(Send(eventName, json, destinationRoutingKey, replyToQueue, correlationID));
        }

        public void Subscribe(string eventName, Action<TransportMessage> action)
        {
            activeObject.Enqueue(() => AddSubscriber(eventName, new MessageProcesorAction(action)));
        }

        public void SubscribeTask(string eventName, Func<TransportMessage, Task> actionTask, bool waitForTaskCompletion = true)
        {
            activeObject.Enqueue(() => AddSubscriber(eventName, new MessageProcesorAction(actionTask, waitForTaskCompletion)));
        }

        public void Unsubscribe(string eventName, Action<TransportMessage> action)
        {
            activeObject?.Enqueue(() => RemoveSubscribers(eventName, a => a.Action == action));
        }

        public void UnsubscribeTask(string eventName, Func<TransportMessage, Task> actionTask)
        {
            activeObject?.Enqueue(() => RemoveSubscribers(eventName, a => a.ActionTask == actionTask));
        }

        private bool AddSubscriber(string eventName, MessageProcesorAction subscriber)
        {
            if (!dictEventSubscribers.ContainsKey(eventName) || dictEventSubscribers[eventName] == null)
                dictEventSubscribers[eventName] = new List<MessageProcesorAction>();

            dictEventSubscribers[eventName].Add(subscriber);
            return true;
        }

        private bool RemoveSubscribers(string eventName, Func<MessageProcesorAction, bool> match)
        {
            if (dictEventSubscribers.ContainsKey(eventName))
            {
                foreach (MessageProcesorAction subscriber in dictEventSubscribers[eventName].Where(match).ToList())
                    dictEventSubscribers[eventName].Remove(subscriber);
            }
            return true;
        }

        private bool Send(string type, string json, string routingKey, string replyTo, string correlationID)
        {
            try
            {
                lock (channelLock)
                {
                    if (channel == null || !channel.IsOpen)
                        return false;

                    IBasicProperties properties = channel.CreateBasicProperties();
                    properties.Type = type;
                    properties.ContentType = "application/json";
                    if (!string.IsNullOrEmpty(replyTo))
                        properties.ReplyTo = replyTo;
                    if (!string.IsNullOrEmpty(correlationID))
                        properties.CorrelationId = correlationID;

                    channel.BasicPublish(exchange, routingKey, false, properties, Encoding.UTF8.GetBytes(json ?? string.Empty));
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug("Send", ex);
                return false;
            }
        }

        private void CompleteWithTimeOut(string correlationID, string replyTo, string type)
        {
            TaskCompletionSource<TransportMessage> tcs;
            if (dictWaitingRequests.TryRemove(correlationID, out tcs))
            {
                tcs.TrySetResult(new TransportMessage(Response.jsonTimeOut, correlationID, replyTo, type));
            }
        }

        private void OnReceived(object sender, BasicDeliverEventArgs e)
        {
            var tm = new TransportMessage(Encoding.UTF8.GetString(e.Body.ToArray()), e.BasicProperties.CorrelationId, e.BasicProperties.ReplyTo, e.BasicProperties.Type);

            TaskCompletionSource<TransportMessage> tcs;
            if (!string.IsNullOrEmpty(tm.CorrelationID) && dictWaitingRequests.TryGetValue(tm.CorrelationID, out tcs) && (string)tcs.Task.AsyncState != tm.Type
                && dictWaitingRequests.TryRemove(tm.CorrelationID, out tcs))
            {
                tcs.TrySetResult(tm);
                return;
            }

            activeObject?.Enqueue(() => PublishToSubscribers(tm));
        }

        private bool PublishToSubscribers(TransportMessage tm)
        {
            List<MessageProcesorAction> subscribers;
            if (string.IsNullOrEmpty(tm.Type) || !dictEventSubscribers.TryGetValue(tm.Type, out subscribers))
                return true;

            foreach (MessageProcesorAction action in subscribers.ToList())
            {
                if (action.WaitForTaskCompletion)
                {
                    action.Run(tm).Wait();
                }
                else
                {
                    action.Run(tm);
                }
            }
            return true;
        }

        void Debug(string functionName, Exception ex)
        {
            traceToNLog?.Trace(typeof(RabbitMQ).ToString(), functionName, ex);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~RabbitMQ()
        {
            Dispose(false);
        }

        bool _disposed = false;
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                lock (channelLock)
                {
                    try
                    {
                        connection?.Close();
                    }
                    catch (Exception ex)
                    {
                        Debug("Dispose", ex);
                    }
                    connection?.Dispose();
                    channel = null;
                    connection = null;
                }
                foreach (string id in dictWaitingRequests.Keys.ToList())
                {
                    CompleteWithTimeOut(id, queueName, string.Empty);
                }
                activeObject.Dispose();
                activeObject = null;
                traceToNLog.Dispose();
                traceToNLog = null;
            }

            _disposed = true;
        }
    }
}
