/*
 * Receives log events published over RabbitMQ and raises them locally as LogEvent. The constructor
 * opens a message processor on the given exchange and routing keys and subscribes OnTracingEvent
 * to the "log" message type; each incoming JSON payload is then read field by field into a
 * LogEventInfo. Dispose unsubscribes the handler first and then disposes the processor.
 */
using Echo.MessageProcessor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Echo.Tracing
{
    public class RabbitMQLogListener : IDisposable
    {
        private bool _disposed = false;

        /// <summary>
        /// Raised once for each received message that parses without error.
        /// </summary>
        public event EventHandler<LogEventInfo> LogEvent;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~RabbitMQLogListener()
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
                // Unsubscribing before Dispose stops the handler from being called on a processor
                // that is being torn down.
                messageProcesor.Unsubscribe("log", OnTracingEvent);
                messageProcesor.Dispose();
            }
            _disposed = true;
        }
        IMessageProcessor messageProcesor;

        public RabbitMQLogListener(string hostName, string exchange, string exchangeType,
                                   List<string> receivingRoutingKeys, string gp)
        {
            messageProcesor = new Echo.MessageProcessor.RabbitMQ(hostName, exchange, exchangeType, receivingRoutingKeys,
                                                                 gp, 30000, false, true, "");

            messageProcesor.Subscribe("log", OnTracingEvent);
        }

        /// <summary>
        /// The catch is empty, so a message with a missing or malformed field is dropped silently
        /// and LogEvent is not raised.
        /// </summary>
        public void OnTracingEvent(TransportMessage tm)
        {
            try
            {

                var obj = JObject.Parse(tm.JSON);
                // Field names must match LogEventInfo's property names as the sender serializes
                // them.
                var jlevel = (int)obj["LevelOrdinal"];
                var jcn = (string)obj["ClassName"];
                var jfn = (string)obj["FunctionName"];
                var jmsg = (string)obj["Message"];
                var logInfo = new LogEventInfo((Echo.Tracing.LogLevel)jlevel, jcn, jfn, jmsg);
                logInfo.LoggerName = (string)obj["LoggerName"];
                // Exception and Parameters are only materialized when the JSON token has child
                // values; a JSON null or an empty array leaves them null.
                logInfo.Exception = obj["Exception"].HasValues ? obj["Exception"].ToObject<Exception>() : null;
                logInfo.FormattedProvider = obj["FormattedProvider"] != null ? obj["FormattedProvider"].Value<IFormatProvider>() : null;
                logInfo.Message = obj["Message"].ToString();
                logInfo.Parameters = obj["Parameters"].HasValues ? obj["Parameters"].Values<object>().ToArray() : null;
                logInfo.TimeStamp = (DateTime)obj["TimeStamp"];
                var stackTrace = obj["StackTrace"];
                // UserStackFrame is read only when a stack trace is present.
                if (stackTrace.HasValues)
                {
                    logInfo.StackTrace = stackTrace.Value<System.Diagnostics.StackTrace>();
                    logInfo.UserStackFrame = obj["UserStackFrame"].Value<int>();
                }
                // Skips the raise when nobody has subscribed.
                if (LogEvent != null)
                {
                    LogEvent(this, logInfo);
                }
            }
            catch
            {
            }
        }
    }
}
