/*
 * Implements ITracer by publishing each log call to RabbitMQ as JSON. Every overload funnels into
 * the private Log, which fills an Echo LogEventInfo with a UTC timestamp, serializes it with
 * enum-typed values written as names, and publishes it under the "log" message type with a routing
 * key built from level, class and function, blocking until the publish finishes. The constructor
 * opens a topic-exchange processor and Dispose disposes it. SetLogLevel does nothing, so every
 * call is sent and any filtering depends on which routing keys consumers bind.
 */
using Echo.MessageProcessor;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace Echo.Tracing
{
    public class TraceRabbitMQ : ITracer, IDisposable
    {
        /// <summary>
        /// Exchange names callers can pass to the constructor; this class does not use them itself.
        /// </summary>
        public const string SOFTWARE_LOGGING_EXCHANGE = "zenrolio_logging";
        public const string NERC_LOGGING_EXCHANGE = "nerc_logging";
        private bool _disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~TraceRabbitMQ()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Only explicit disposal releases the processor; the finalizer path just marks the
                // instance disposed.
                messageProcesor.Dispose();
            }
            _disposed = true;
        }
        IMessageProcessor messageProcesor;

        public TraceRabbitMQ(string hostName, string exchange, string gp)
        {
            // A topic exchange with null receiving routing keys, since this instance only
            // publishes.
            messageProcesor = new Echo.MessageProcessor.RabbitMQ(hostName, exchange, "topic", null, gp, 30000, true, true, "");
        }

        public void Debug(string className, string functionName, string message, params object[] args)
        {
            Debug(className, functionName, null, message, args);
        }

        public void Debug(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(LogLevel.Debug, className, functionName, ex, message, args);
        }

        public void Debug(string className, string functionName, Exception ex)
        {
            Log(LogLevel.Debug, className, functionName, ex, string.Empty, null);
        }

        public void Error(string className, string functionName, string message, params object[] args)
        {
            Error(className, functionName, null, message, args);
        }

        public void Error(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(LogLevel.Error, className, functionName, ex, message, args);
        }

        public void Error(string className, string functionName, Exception ex)
        {
            Log(LogLevel.Error, className, functionName, ex, string.Empty, null);
        }

        public void Fatal(string className, string functionName, string message, params object[] args)
        {
            Fatal(className, functionName, null, message, args);
        }

        public void Fatal(string className, string functionName, Exception ex)
        {
            Log(LogLevel.Fatal, className, functionName, ex, string.Empty, null);
        }

        public void Fatal(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(LogLevel.Fatal, className, functionName, ex, message, args);
        }

        public void Info(string className, string functionName, string message, params object[] args)
        {
            Info(className, functionName, null, message, args);
        }

        public void Info(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(LogLevel.Info, className, functionName, ex, message, args);
        }

        public void Info(string className, string functionName, Exception ex)
        {
            Log(LogLevel.Info, className, functionName, ex, string.Empty, null);
        }

        /// <summary>
        /// Leaves every level enabled; all calls are published.
        /// </summary>
        public void SetLogLevel(Echo.Tracing.LogLevel level)
        { }

        public void Trace(string className, string functionName, string message, params object[] args)
        {
            Trace(className, functionName, null, message, args);
        }

        public void Trace(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(LogLevel.Trace, className, functionName, ex, message, args);
        }

        public void Trace(string className, string functionName, Exception ex)
        {
            Log(LogLevel.Trace, className, functionName, ex, string.Empty, null);
        }

        public void Warn(string className, string functionName, string message, params object[] args)
        {
            Warn(className, functionName, null, message, args);
        }

        public void Warn(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(LogLevel.Warn, className, functionName, ex, message, args);
        }

        public void Warn(string className, string functionName, Exception ex)
        {
            Log(LogLevel.Warn, className, functionName, ex, string.Empty, null);
        }

        //Use Echo.Tracing.LogLevel rather than NLog.LogLevel
        private void Log(Echo.Tracing.LogLevel level, string className, string functionName, Exception ex, string formattedMessage, params object[] args)
        {
            try
            {
                // The raw message and parameters are kept apart; formatting is left to whoever
                // reads FormattedMessage.
                var info = new LogEventInfo(level, className, functionName, formattedMessage);
                info.Parameters = args;
                if (ex != null)
                {
                    info.Exception = ex;
                }
                // Stamped in UTC so events from different machines compare directly.
                info.TimeStamp = DateTime.UtcNow;

                // Enum-typed values serialize as names; LevelOrdinal is an int and stays numeric,
                // which the listener's integer cast relies on.
                var nEnum = new StringEnumConverter();
                JsonConverter[] converters={ nEnum};
                // FormattedMessage is a getter, so it runs during serialization; a message with
                // more placeholders than parameters throws here and the event is dropped by the
                // catch.
                string data = JsonConvert.SerializeObject(info,converters);

                // Null or empty names become empty segments, e.g. className "Repo" with
                // functionName null gives "Repo.".
                var cName = string.Join(".", string.IsNullOrEmpty(className) ? string.Empty : className,
                    string.IsNullOrEmpty(functionName) ? string.Empty : functionName);
                // E.g. level Error, class "Repo", function "Save" give "Error.Repo.Save", so topic
                // subscribers can bind on the level as the first word.
                var routingKey = string.Format("{0}.{1}", level.ToString(), cName);

                // Wait blocks the caller until the publish task ends; a faulted task throws here
                // and is swallowed by the catch, so logging never throws to the caller.
                messageProcesor.Publish("log", data, routingKey, string.Empty, string.Empty, 0, 30 * 1000).Wait();
            }
            catch
            {
            }
        }
    }
}
