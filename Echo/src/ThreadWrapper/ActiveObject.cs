/*
 * Runs queued work on one dedicated high-priority thread, so code on any thread can hand it
 * functions that execute one at a time. Work goes to a normal queue, a priority queue, or a list
 * of jobs due at a future UTC time. One lock guards all three, and the worker waits on that lock's
 * monitor until a queue has work. A timer moves future jobs into the normal queue as they come
 * due. A self-rescheduling heartbeat publishes an event every 30 seconds. Disposing queues a final
 * job that stops the loop, then waits for the thread to end.
 */
using Echo.EventAggregator;
using Echo.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Echo.ThreadWrapper
{
    public class ActiveObject : IDisposable
    {
        /// <summary>
        /// Upper bound on each idle wait in the worker loop, and also how long Dispose waits for
        /// the worker thread to end.
        /// </summary>
        private const int DURING_IDLE_SLEEP_FOR_IN_MILLISECONDS = 10000;
        private const int SEND_HEARTBEAT_EVERY_IN_MILLISECONDS = 30000;
        private bool _disposed;
        private Queue<ActionObject> jobQueue;
        private Queue<ActionObject> priorityJobQueue;
        /// <summary>
        /// Holds jobs with a due time in no particular order, so the earliest job is found by
        /// scanning.
        /// </summary>
        private List<ActionObject> futureJobQueue;
        private System.Timers.Timer scheduleJobsTimer;
        /// <summary>
        /// Default timer period when nothing is scheduled, and also the look-ahead window: at each
        /// tick, jobs due within this many milliseconds are released.
        /// </summary>
        private const double scheduleTimerResolution = 5000;
        private System.Threading.Thread threadWorker;
        private ITracer tracer;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ActiveObject()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Detaching and stopping the timer first keeps it from releasing more scheduled
                // jobs while the worker shuts down.
                scheduleJobsTimer.Elapsed -= ScheduleJobsTimer_Elapsed;
                scheduleJobsTimer.Stop();

                // The stop job goes to the back of the normal queue, so jobs already in either
                // queue run before it. The loop then ends at its next check of the flag.
                Enqueue(() =>
                {
                    IsRunningActiveObject = false;
                    return true;
                });

                if (threadWorker != null)
                {
                    // Waits at most 10 seconds; if queued work takes longer, disposal carries on
                    // while the thread may still be running.
                    threadWorker.Join(ActiveObject.DURING_IDLE_SLEEP_FOR_IN_MILLISECONDS);
                }
                threadWorker = null;

                // Only the Dispose() path decrements the shared count; the finalizer path leaves
                // it unchanged.
                Interlocked.Decrement(ref countOfAllActiveObjects);

                scheduleJobsTimer.Dispose();
                scheduleJobsTimer = null;

                tracer.Dispose();
                tracer = null;
            }

            _disposed = true;
        }

        /// <summary>
        /// Read by the worker loop and the enqueue methods, and set false only by the stop job that
        /// Dispose queues, so it changes on the worker thread.
        /// </summary>
        protected bool IsRunningActiveObject { get; set; }

        private static int countOfAllActiveObjects;
        public static int CountOfAllActiveObjects
        {
            get
            {
                return countOfAllActiveObjects;
            }
        }

        private readonly object sync = new object();
        private IEventPublisher eventPublisher;

        /// <summary>
        /// Starts the worker thread and the schedule timer at once, so the object is live as soon
        /// as it is constructed; the first heartbeat is due 30 seconds later.
        /// </summary>
        public ActiveObject(string workerName, IEventPublisher eventPublisher)
        {
            Interlocked.Increment(ref countOfAllActiveObjects);

            IsRunningActiveObject = true;
            this.eventPublisher = eventPublisher;
            jobQueue = new Queue<ActionObject>();
            priorityJobQueue = new Queue<ActionObject>();

            futureJobQueue = new List<ActionObject>();
            scheduleJobsTimer = new System.Timers.Timer(scheduleTimerResolution);
            scheduleJobsTimer.Elapsed += ScheduleJobsTimer_Elapsed;
            scheduleJobsTimer.Start();

            threadWorker = new System.Threading.Thread(() => Run());
            // The name combines the managed thread id with workerName, e.g. id 7 and "Db" give "7
            // - Db"; Name and heartbeats report it.
            threadWorker.Name = string.Format("{0} - {1}", threadWorker.ManagedThreadId, workerName);
            threadWorker.Priority = ThreadPriority.Highest;

            threadWorker.Start();

            tracer = new NLogWriter(string.Format("ActiveObject-{0}-{1}", threadWorker.ManagedThreadId, workerName));

            Heartbeat();
        }

        private void ScheduleJobsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping during the callback keeps ticks from overlapping; the interval is then set
            // to reach the earliest remaining job before the timer restarts.
            scheduleJobsTimer.Stop();

            timerCallback(null);
            lock (sync)
            {
                scheduleJobsTimer.Interval = NextTimerExpirationInMilliseconds();
            }

            scheduleJobsTimer.Start();
        }

        public string Name
        {
            get
            {
                return threadWorker.Name;
            }
        }

        private void timerCallback(object state)
        {
            lock (sync)
            {
                // Releases jobs due before now plus 5000 ms, so a job may run up to 5 seconds
                // early. Example: jobs due at 10 s and 13 s with a tick at 10 s both move, since
                // 13 < 10 + 5.
                var temp = futureJobQueue.Where(j => j.scheduledTime < DateTime.UtcNow.AddMilliseconds(scheduleTimerResolution)).ToList();
                temp.ForEach(j => jobQueue.Enqueue(j));

                futureJobQueue.RemoveAll(j => temp.Exists(tj => tj == j));
                // Wakes the worker if it is waiting on empty queues.
                Monitor.PulseAll(sync);
            }
        }

        private void Heartbeat()
        {
            if (IsRunningActiveObject)
            {
                // Each heartbeat job schedules the next one, forming a chain that repeats every 30
                // seconds while the object runs.
                Schedule(() => DoHeartbeat(), SEND_HEARTBEAT_EVERY_IN_MILLISECONDS);
            }
        }

        private bool DoHeartbeat()
        {
            if (threadWorker != null)
            {
                // Publishing runs on the thread pool, so the worker thread does not wait on
                // subscribers.
                Task.Run(() =>
                {
                    eventPublisher.Publish(new HeartbeatEvent(threadWorker.Name));
                });

                Heartbeat();
            }

            return true;
        }

        private void Run()
        {
            while (IsRunningActiveObject)
            {
                ActionObject action = null;
                lock (sync)
                {
                    // This is a loop because Wait also returns after the 10-second timeout with
                    // nothing queued; the lock is released while waiting.
                    while ((priorityJobQueue.Count == 0) && (jobQueue.Count == 0))
                    {
                        Monitor.Wait(sync, DURING_IDLE_SLEEP_FOR_IN_MILLISECONDS);
                    }

                    // Priority jobs always run before normal ones, so a steady stream of them
                    // delays the normal queue.
                    if (priorityJobQueue.Count > 0)
                    {
                        action = priorityJobQueue.Dequeue();
                    }
                    else if (jobQueue.Count > 0)
                    {
                        action = jobQueue.Dequeue();
                    }
                }

                // Runs outside the lock, so other threads can add work while a job executes.
                action.action();
            }
        }

        /// <summary>
        /// Returns at once; func runs later on the worker thread and its result is discarded. If
        /// the object has stopped running, func is dropped without error.
        /// </summary>
        public void Enqueue<T>(Func<T> func)
        {
            lock (sync)
            {
                CommandObject<T> co = new CommandObject<T> { func = func };
                if (IsRunningActiveObject)
                {
                    ActionObject action =
                        new ActionObject(() =>
                        {
                            // Exceptions are logged and swallowed, so one failing job does not end
                            // the worker loop.
                            try
                            {
                                co.func();
                            }
                            catch (Exception e)
                            {
                                tracer.Fatal(GetType().Name, "Run", e, string.Empty);
                            }
                        });

                    jobQueue.Enqueue(action);

                    Monitor.PulseAll(sync);
                }
            }
        }

        /// <summary>
        /// Same as Enqueue, but the job goes to the queue the worker drains first.
        /// </summary>
        public void PriorityEnqueue<T>(Func<T> func)
        {
            lock (sync)
            {
                CommandObject<T> co = new CommandObject<T> { func = func };
                if (IsRunningActiveObject)
                {
                    ActionObject action =
                        new ActionObject(() =>
                        {
                            try
                            {
                                co.func();
                            }
                            catch (Exception e)
                            {
                                tracer.Fatal(GetType().Name, "Run", e, string.Empty);
                            }
                        });

                    priorityJobQueue.Enqueue(action);

                    Monitor.PulseAll(sync);
                }
            }
        }

        /// <summary>
        /// Adds a job due millisecondsFromNow after the current UTC time; it runs on the worker
        /// once the timer releases it into the normal queue.
        /// </summary>
        public void Schedule<T>(Func<T> func, double millisecondsFromNow)
        {
            lock (sync)
            {
                CommandObject<T> co = new CommandObject<T> { func = func };
                if (IsRunningActiveObject)
                {
                    ActionObject action =
                        new ActionObject(() =>
                        {
                            try
                            {
                                co.func();
                            }
                            catch (Exception e)
                            {
                                tracer.Fatal(GetType().Name, "Run", e, string.Empty);
                            }
                        }, DateTime.UtcNow.AddMilliseconds(millisecondsFromNow));

                    // No pulse here: scheduled jobs only reach the worker through the timer
                    // callback, which is re-armed for the earliest job.
                    futureJobQueue.Add(action);
                    scheduleJobsTimer.Interval = NextTimerExpirationInMilliseconds();
                }
            }
        }

        /// <summary>
        /// Example: with the earliest job due in 3000 ms, this returns 3000; already due, it returns
        /// 1 (a timer interval must be positive). With no scheduled jobs it returns 5000.
        /// </summary>
        private double NextTimerExpirationInMilliseconds()
        {
            if (futureJobQueue.Count() == 0)
                return scheduleTimerResolution;

            // Scans a copy of the list for the job with the smallest due time; both callers hold
            // sync.
            ActionObject earliestJob =                 
                new List<ActionObject>(futureJobQueue)
                    .Aggregate((lhs, rhs) => lhs.scheduledTime < rhs.scheduledTime ? lhs : rhs);

            var earliestJobScheduledTime = earliestJob.scheduledTime;
            var waitTimeUntilEarliestJob = earliestJobScheduledTime - DateTime.UtcNow;

            return Math.Max(1, waitTimeUntilEarliestJob.TotalMilliseconds);
        }

        public class CommandObject<T>
        {
            public Func<T> func;
        }

        public class ActionObject
        {
            /// <summary>
            /// Left at DateTime.MinValue for jobs from the one-argument constructor, which only the
            /// two queues use.
            /// </summary>
            public DateTime scheduledTime;
            public Guid id { get; set; }
            public Action action { get; set; }
            public ActionObject(Action action)
            {
                id = Guid.NewGuid();
                this.action = action;
            }
            public ActionObject(Action action, DateTime scheduledTime)
            {
                id = Guid.NewGuid();
                this.action = action;
                this.scheduledTime = scheduledTime;
            }

            /// <summary>
            /// Compares ids only; obj must be a non-null ActionObject, or the cast or member access
            /// throws.
            /// </summary>
            public override bool Equals(object obj)
            {
                return this.id == ((ActionObject)obj).id;
            }

            public override int GetHashCode()
            {
                return this.id.GetHashCode();
            }
        }
    }
}
