/*
 * Provides an ITracer that discards everything: each logging overload and SetLogLevel has an empty
 * body, so it can be passed wherever a tracer is required but no output is wanted. Disposal only
 * sets a flag.
 */
using System;

namespace Echo.Tracing
{
    public class NullLogger : ITracer, IDisposable
    {
        /// <summary>
        /// Only records whether Dispose has run; there is nothing else to release.
        /// </summary>
        private bool _disposed = false;

        public NullLogger()
        { }

        public void Dispose()
        {
            // Follows the standard dispose pattern; the finalizer is suppressed after the first
            // explicit call.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~NullLogger()
        {
            // Runs only if Dispose was never called, and just sets the flag.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        /// <summary>
        /// Arguments, including format parameters, are never read, so no message formatting
        /// happens; the caller still builds the params array.
        /// </summary>
        public void Debug(string className, string functionName, string message, params object[] args)
        { }

        public void Debug(string className, string functionName, Exception ex, string message, params object[] args)
        { }

        public void Debug(string className, string functionName, Exception ex)
        { }

        public void Error(string className, string functionName, string message, params object[] args)
        { }

        public void Error(string className, string functionName, Exception ex, string message, params object[] args)
        { }

        public void Error(string className, string functionName, Exception ex)
        { }
        public void Fatal(string className, string functionName, string message, params object[] args)
        { }

        public void Fatal(string className, string functionName, Exception ex, string message, params object[] args)
        { }

        public void Fatal(string className, string functionName, Exception ex)
        { }

        public void Info(string className, string functionName, string message, params object[] args)
        { }

        public void Info(string className, string functionName, Exception ex, string message, params object[] args)
        { }

        public void Info(string className, string functionName, Exception ex)
        { }

        /// <summary>
        /// Ignores the level, since no output exists whose filtering could change.
        /// </summary>
        public void SetLogLevel(LogLevel level)
        { }

        public void Trace(string className, string functionName, string message, params object[] args)
        { }

        public void Trace(string className, string functionName, Exception ex, string message, params object[] args)
        { }

        public void Trace(string className, string functionName, Exception ex)
        { }

        public void Warn(string className, string functionName, string message, params object[] args)
        { }

        public void Warn(string className, string functionName, Exception ex, string message, params object[] args)
        { }

        public void Warn(string className, string functionName, Exception ex)
        { }
    }
}
