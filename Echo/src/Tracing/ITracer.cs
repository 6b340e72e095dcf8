/*
 * Defines six logging severities and a disposable tracer contract in which every severity has
 * three overloads tagged with a class and function name: a format message with arguments, an
 * exception with a message and arguments, or an exception alone.
 */
namespace Echo.Tracing
{
    using System;

    /// <summary>
    /// Members have no explicit values, so they number from Trace = 0 to Fatal = 5 in the order
    /// listed; reordering them changes those numbers.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>
    /// Defines an interface for all classes which need to log messages.
    /// </summary>
    public interface ITracer : IDisposable
    {
        void SetLogLevel(LogLevel level);

        void Trace(string className, string functionName, string message, params object[] args);
        /// <summary>
        /// The exception comes before the message because a params array must be the last
        /// parameter.
        /// </summary>
        void Trace(string className, string functionName, Exception ex, string message, params object[] args);
        /// <summary>
        /// For logging an exception with no added message text.
        /// </summary>
        void Trace(string className, string functionName, Exception ex);
        void Debug(string className, string functionName, string message, params object[] args);
        void Debug(string className, string functionName, Exception ex, string message, params object[] args);
        void Debug(string className, string functionName, Exception ex);
        void Info(string className, string functionName, string message, params object[] args);
        void Info(string className, string functionName, Exception ex, string message, params object[] args);
        void Info(string className, string functionName, Exception ex);
        void Warn(string className, string functionName, string message, params object[] args);
        void Warn(string className, string functionName, Exception ex, string message, params object[] args);
        void Warn(string className, string functionName, Exception ex);
        void Error(string className, string functionName, string message, params object[] args);
        void Error(string className, string functionName, Exception ex, string message, params object[] args);
        void Error(string className, string functionName, Exception ex);
        void Fatal(string className, string functionName, string message, params object[] args);
        void Fatal(string className, string functionName, Exception ex, string message, params object[] args);
        void Fatal(string className, string functionName, Exception ex);
    }
}
