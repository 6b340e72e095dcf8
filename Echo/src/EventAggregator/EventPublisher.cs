/*
 * Keeps one Rx subject per event type so publishers and subscribers meet by type alone; GetEvent
 * creates the subject lazily and hides it behind AsObservable.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Echo.EventAggregator
{
    public class EventPublisher : IEventPublisher
    {
        private readonly ConcurrentDictionary<Type, object> subjects =
            new ConcurrentDictionary<Type, object>();
        
        public IObservable<TEvent> GetEvent<TEvent>()
        {
            return ((ISubject<TEvent>)subjects
              .GetOrAdd(
                typeof(TEvent), 
                t=> new Subject<TEvent>()))
              .AsObservable<TEvent>();
        }

        public void Publish<TEvent>(TEvent sampleEvent)
        {
            object subject;
            // Only subjects already created by GetEvent exist, so an event published before any
            // GetEvent call for its type is dropped.
            if (subjects.TryGetValue(typeof(TEvent), out subject))
            {
                ((ISubject<TEvent>)subject).OnNext(sampleEvent);
            }
        }
    }
}
