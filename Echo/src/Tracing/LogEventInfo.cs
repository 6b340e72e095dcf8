/*
 * Carries one log event as a JSON-serializable event payload: the level as an integer, the source
 * class and function, the raw message with optional format parameters, the exception, the
 * timestamp and stack details. TraceRabbitMQ serializes it and RabbitMQLogListener rebuilds it by
 * reading the same property names, so renaming a property breaks that exchange.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Echo.Tracing
{
    public class LogEventInfo : EventArgs
    {
        /// <summary>
        /// Holds the Echo.Tracing.LogLevel as its integer value; the listener casts it straight
        /// back, so enum numbering must match on both sides.
        /// </summary>
        public int LevelOrdinal
        {
            get;
            set;
        }

        public String LoggerName
        {
            get;
            set;
        }

        public Exception Exception
        {
            get;
            set;
        }

        public IFormatProvider FormattedProvider
        {
            get;
            set;
        }

        public String Message
        {
            get;
            set;
        }

        public Object[] Parameters
        {
            get;
            set;
        }

        public DateTime TimeStamp
        {
            get;
            set;
        }

        public string FunctionName { get; set; }

        public string ClassName { get; set; }

        /// <summary>
        /// Returns Message unchanged when there are no parameters, so braces in a plain message
        /// don't throw; otherwise applies String.Format, e.g. "{0} of {1}" with Parameters [3, 5]
        /// gives "3 of 5".
        /// </summary>
        public string FormattedMessage
        {
            get
            {
                if (Parameters == null || Parameters.Count() == 0)
                    return Message;
                return String.Format(Message, Parameters);
            }
        }

        public LogEventInfo(Echo.Tracing.LogLevel level, string className, string functionName, string formattedMessage)
        {
            LevelOrdinal = (int)level;
            FunctionName = functionName;
            ClassName = className;
            Message = formattedMessage;
            // Yields "className.functionName", e.g. "Repo.Save"; the listener then overwrites it
            // with the received value.
            LoggerName = string.Format("{0}.{1}", className, functionName);
        }

        #region Additional support for NLog.LogEventInfo
        public System.Diagnostics.StackTrace StackTrace { get; set; }

        public int? UserStackFrame { get; set; }
        #endregion Additional support for NLog.LogEventInfo
    }
}
