using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Echo.Tracing;
using Newtonsoft.Json;

namespace Echo.Extensions
{
    public static class Utilities
    {
        /// <summary>
        /// Runs the action on items one at a time in enumeration order. An exception from the
        /// action stops the loop partway through.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            foreach (T item in enumeration)
            {
                action(item);
            }
        }
        /// <summary>
        /// Deep copy made by round-tripping the object through JSON. Only members that
        /// Newtonsoft.Json serializes are kept, and a null source returns default(T).
        /// </summary>
        public static T CloneJson<T>(this T source)
        {
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            // Replace makes collections built in constructors be replaced by the deserialized ones
            // rather than appended to, so they are not duplicated. For example, a list that starts
            // as [1] and is cloned stays [1] instead of becoming [1,1].
            var deserializeSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), deserializeSettings);
        }

        public static void Swap<T>(ref T lhs, ref T rhs)
        {
            T temp = lhs;
            lhs = rhs;
            rhs = temp;
        }

        public static class AsyncHelper
        {
            /// <summary>
            /// Uses the default thread-pool scheduler, so the work does not capture the caller's
            /// synchronization context and a blocking wait on it avoids the usual deadlock.
            /// </summary>
            private static readonly TaskFactory _taskFactory = new TaskFactory(
                    CancellationToken.None, TaskCreationOptions.None,
                    TaskContinuationOptions.None, TaskScheduler.Default);

            /// <summary>
            /// Execute's an async Task method which has a void return value synchronously
            /// </summary>
            /// <param name="func">Task method to execute</param>
            public static void RunSync(Func<Task> func)
            {
               // Unwrap waits for the inner task, not just the start of the outer one. GetResult
               // rethrows the original exception rather than an AggregateException.
               _taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Execute's an async Task<T> method which has a T return type synchronously
            /// </summary>
            /// <typeparam name="TResult">Return Type</typeparam>
            /// <param name="func">Task<T> method to execute</param>
            /// <returns></returns>
            public static TResult RunSync<TResult>(Func<Task<TResult>> func)
            {
                return _taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
            }
        }
    }
}
