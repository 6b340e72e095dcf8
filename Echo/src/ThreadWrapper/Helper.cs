/*
 * Supplies one lazily created, process-wide event publisher and builds each new ActiveObject with
 * it, so every worker's heartbeats go to the same publisher.
 */
using Echo.EventAggregator;

namespace Echo.ThreadWrapper
{
    public static class Helper
    {
        private static IEventPublisher _publisher;

        static Helper()
        {
            
        }

        public static IEventPublisher Publisher
        {
            get
            {
                if (null == _publisher)
                {
                    _publisher = new Echo.EventAggregator.EventPublisher();
                }

                return _publisher;
            }
        }

        /// <summary>
        /// Each call starts a new worker thread; the caller owns the returned object and must
        /// dispose it to stop the thread.
        /// </summary>
        public static ActiveObject ResolveActiveObject(string workerName)
        {
            var activeObject = new ActiveObject(workerName, Helper.Publisher);

            return activeObject;
        }
    }
}
