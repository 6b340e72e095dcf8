using System;

namespace Echo.EventAggregator
{
    /// <summary>
    /// The interface specifying a publisher/subscriber event aggregator.
    /// </summary>
    public interface IEventPublisher
    {
        /// <summary>
        /// Publish an event of type Tevent
        /// </summary>
        /// <typeparam name="TEvent">The t event.</typeparam>
        /// <param name="sampleEvent">The sample event.</param>
        void Publish<TEvent>(TEvent sampleEvent);

        /// <summary>
        /// Get an observable of type TEvent
        /// </summary>
        /// <typeparam name="TEvent">The t event.</typeparam>
        /// <returns>IObservable&lt;TEvent&gt;.</returns>
        IObservable<TEvent> GetEvent<TEvent>();
    }
}
