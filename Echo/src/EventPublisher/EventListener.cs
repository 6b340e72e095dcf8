/*
 * Adapts three delegates into an IObserver so a caller can subscribe to an observable without
 * writing an observer class; Subscribe stores the subscription that Unsubscribe later disposes.
 */
using System;

namespace Echo.EventPublisher
{
    public class EventListener<TEvent> : IObserver<TEvent>
    {
        private IDisposable subscription;
        private Action<TEvent> onNext;
        private Action onCompleted;
        private Action<Exception> onError;

        public string Name { get; private set; }

        public EventListener(string name, Action onCompleted, Action<Exception> onError, Action<TEvent> onNext)
        {
            Name = name;
            this.onCompleted = onCompleted;
            this.onError = onError;
            this.onNext = onNext;
        }

        public void Subscribe(IObservable<TEvent> provider)
        {
            // A null provider is ignored, leaving any earlier subscription in place.
            if (provider != null) subscription = provider.Subscribe(this);
        }

        public void Unsubscribe()
        {
            // Does nothing if Subscribe never stored a subscription.
            if (subscription != null) subscription.Dispose();
        }

        public void OnCompleted()
        {
            // Each callback is optional; a null delegate makes that notification a no-op.
            if (onCompleted != null) onCompleted();
        }

        public void OnError(Exception error)
        {
            if (onError != null) onError(error);
        }

        public void OnNext(TEvent value)
        {
            if (onNext != null) onNext(value);
        }
    }
}
