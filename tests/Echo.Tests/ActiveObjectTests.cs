using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Echo.ThreadWrapper;
using Xunit;

namespace Echo.Tests
{
    public class ActiveObjectTests
    {
        [Fact]
        public void EnqueuedJobsRunInOrder()
        {
            using (ActiveObject worker = Helper.ResolveActiveObject("test"))
            {
                var order = new List<int>();
                var done = new ManualResetEventSlim();
                for (int i = 1; i <= 5; i++)
                {
                    int n = i;
                    worker.Enqueue(() => { order.Add(n); return true; });
                }
                worker.Enqueue(() => { done.Set(); return true; });

                Assert.True(done.Wait(5000));
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, order);
            }
        }

        [Fact]
        public void ScheduledJobsRunAfterTheirDelay()
        {
            using (ActiveObject worker = Helper.ResolveActiveObject("test"))
            {
                // Twice in a row: the timer must be re-armed after it has fired once.
                for (int round = 0; round < 2; round++)
                {
                    var watch = Stopwatch.StartNew();
                    long ranAt = -1;
                    var ran = new ManualResetEventSlim();
                    worker.Schedule(() => { ranAt = watch.ElapsedMilliseconds; ran.Set(); return true; }, 1000);

                    Assert.True(ran.Wait(10000), "the scheduled job did not run");
                    Assert.InRange(ranAt, 900, 3000);
                }
            }
        }
    }
}
