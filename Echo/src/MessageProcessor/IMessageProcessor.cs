using System;
using System.Linq;
using System.Threading.Tasks;

namespace Echo.MessageProcessor
{
    /// <summary>
    /// Queue transport over RabbitMQ, with request/response, publish, and subscribe in one place.
    /// Dispose it to release the connection.
    /// </summary>
    public interface IMessageProcessor : IDisposable
    {
        /// <summary>
        /// Sends the request and returns a response
        /// </summary>
        /// <param name="requestType">The request type.</param>
        /// <param name="json">The json to send.</param>
        /// <param name="destinationRoutingKey">The destination routing key.</param>
        /// <param name="replyTo">The reply to queue.</param>
        /// <param name="correlationID">The correlation id.</param>
        /// <param name="delayInMillisecondsFromNow">The delay in milliseconds from now. You can use this to delay a message.</param>
        /// <param name="requestProcessingTimeoutInMilliseconds">The request processing timeout in milliseconds.</param>
        /// <returns>The task for async/await operation.</returns>
        Task<TransportMessage> Request(string requestType, string json, string destinationRoutingKey, string replyTo, string correlationID, double delayInMillisecondsFromNow = 0.0, double requestProcessingTimeoutInMilliseconds = 30000.0);

        /// <summary>
        /// Publishes the specified event.
        /// </summary>
        /// <param name="eventName">The event name or event type.</param>
        /// <param name="json">The json to send.</param>
        /// <param name="destinationRoutingKey">The destination routing key.</param>
        /// <param name="replyToQueue">The reply to queue.</param>
        /// <param name="correlationID">The correlation id.</param>
        /// <param name="delayInMillisecondsFromNow">The delay in milliseconds from now. You can use this to delay a message.</param>
        /// <param name="requestProcessingTimeoutInMilliseconds">The request processing timeout in milliseconds.</param>
        /// <returns>True if sent, false otherwise.</returns>
        Task<bool> Publish(string eventName, string json, string destinationRoutingKey, string replyToQueue, string correlationID, double delayInMillisecondsFromNow = 0, double requestProcessingTimeoutInMilliseconds = 30000);


        /// <summary>
        /// Subscribe to an event.
        /// </summary>
        /// <param name="eventName">The event name or event type message we wish to subscribe to.</param>
        /// <param name="action">The transport message that will be called after an event occurs. This runs on the main recieving thread.</param>
        void Subscribe(string eventName, Action<TransportMessage> action);

        /// <summary>
        /// Unsubscribes the specified event name.
        /// </summary>
        /// <param name="eventName">The event name or event type we wish to unsubscribe from.</param>
        /// <param name="action">The delegate we registered when we subscribed.</param>
        void Unsubscribe( string eventName, Action<TransportMessage> action);

        /// <summary>
        /// Subscribe to an event.
        /// </summary>
        /// <param name="eventName">The event name or event type message we wish to subscribe to.</param>
        /// <param name="action">The transport message that will be called after an event occurs. This runs on the main recieving thread by default.</param>
        /// <param name="waitForTaskCompletion">If true, the main recieving thread will be blocked until this task completes. Defaults true. USE WITH CAUTION!</param>
        void SubscribeTask(string eventName, Func<TransportMessage, Task> action, bool waitForTaskCompletion = true);

        /// <summary>
        /// Unsubscribes the specified event name.
        /// </summary>
        /// <param name="eventName">The event name or event type we wish to unsubscribe from.</param>
        /// <param name="action">The delegate we registered when we subscribed.</param>
        void UnsubscribeTask(string eventName, Func<TransportMessage, Task> action);

        /// <summary>
        /// Gets a value indicating whether this instance is connected to RabbitMQ.
        /// </summary>
        /// <value>
        ///   <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        bool Connected { get; }

        /// <summary>
        /// Gets the name of our queue.
        /// </summary>
        /// <value>
        /// The name of the queue.
        /// </value>
        string QueueName { get; }
    }
}
