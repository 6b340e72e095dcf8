using System;
using System.Threading.Tasks;
using Echo.Utilities;
using Xunit;

// Tests share the broker's exchanges, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Echo.Tests
{
    /// <summary>
    /// The broker on this machine, with the account .ci/run makes for the tests.
    /// </summary>
    internal static class Broker
    {
        public const string Password = "echo-test-password";

        public static ServerOptions Options()
        {
            return new ServerOptions("127.0.0.1", Password, string.Empty);
        }

        /// <summary>
        /// The task's result, or a failure after 10 s.
        /// </summary>
        public static T Wait<T>(Task<T> task)
        {
            Assert.True(task.Wait(TimeSpan.FromSeconds(10)), "no answer in 10 s");
            return task.Result;
        }

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            for (int i = 0; i < seconds * 10 && !condition(); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(condition(), "not seen in " + seconds + " s");
        }
    }
}
