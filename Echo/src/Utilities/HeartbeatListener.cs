/*
 * Receives HeartbeatEvent messages from the shared publisher, keeps the latest one per sender
 * name, and announces its own liveness through OnHeartbeat at a throttled rate. The subscription
 * starts in the constructor and ends in Dispose.
 */
using System;
using Echo.EventPublisher;
using Echo.ThreadWrapper;
using System.Collections.Concurrent;
using Echo.DefaultUserConfiguration;

namespace Echo.Utilities
{
    public class HeartbeatListener : IDisposable
    {
        public event EventHandler<HeartbeatEvent> OnHeartbeat;

        private string name;
        private int countOfAllActiveObjects;
        private ConcurrentDictionary<string, HeartbeatEvent> heartbeats;
        private EventListener<HeartbeatEvent> heartbeatListener;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first heartbeat received fires OnHeartbeat at once.
        /// </summary>
        private DateTime lastHeartbeatSentAt;

        #region Constructors

        public HeartbeatListener(string name)
        {
            this.name = name;
            lastHeartbeatSentAt = DateTime.MinValue;
            countOfAllActiveObjects = ActiveObject.CountOfAllActiveObjects;
            heartbeats = new ConcurrentDictionary<string, HeartbeatEvent>();
            heartbeatListener = new EventListener<HeartbeatEvent>(name, OnCompleted, OnError, OnNext);
            heartbeatListener.Subscribe(Echo.ThreadWrapper.Helper.Publisher.GetEvent<HeartbeatEvent>());
        }

        /// <summary>
        /// OnHeartbeat fires at most once per half of MAX_TIME_FOR_HEARTBEATS_IN_SECONDS; with a
        /// value of 10, heartbeats arriving every second raise it about every 5 seconds. The event
        /// carries this listener's name, not the sender's, and any exception, including one from a
        /// handler, is swallowed.
        /// </summary>
        private void OnNext(HeartbeatEvent hb)
        {
            try
            {
                heartbeats[hb.Name] = hb;
                if ((DateTime.UtcNow - lastHeartbeatSentAt).TotalSeconds >= (Constants.MAX_TIME_FOR_HEARTBEATS_IN_SECONDS / 2))
                {

                    if (OnHeartbeat != null)
                        OnHeartbeat(this, new HeartbeatEvent(name));

                    lastHeartbeatSentAt = DateTime.UtcNow;
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnError(Exception obj)
        {
        }

        private void OnCompleted()
        {
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only the explicit Dispose path unsubscribes; the finalizer path just marks the object
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    heartbeatListener.Unsubscribe();
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        ~HeartbeatListener()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
