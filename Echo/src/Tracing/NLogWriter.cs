/*
 * Implements ITracer on top of NLog: every level-specific overload funnels into the private Log,
 * which builds an NLog event named "class.function" and writes it through one logger resolved by
 * name at construction. Overloads without an exception pass null, and exception-only overloads
 * pass an empty message with no parameters. SetLogLevel edits the process-wide NLog configuration,
 * so it affects every NLog logger in the process, not just this one. Disposal only sets a flag;
 * nothing is released.
 */
using NLog;
using System;
namespace Echo.Tracing
{
    public class NLogWriter : Echo.Tracing.ITracer, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose call, so repeated calls return at once.
        /// </summary>
        private bool _disposed = false;

        public void Dispose()
        {
            Dispose(true);
            // Disposal has already run, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        ~NLogWriter()
        {
            // Finalizer path; passes false, which here only sets the flag.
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
        /// Resolved once in the constructor; every Log call writes through it, and its name decides
        /// which configured NLog rules apply.
        /// </summary>
        private readonly Logger logger;

        public NLogWriter(string name)
        {
            logger = LogManager.GetLogger(name);
        }

        public void Debug(string className, string functionName, string message, params object[] args)
        {
            // Forwards with a null exception to the overload that does the work; every level
            // follows this same three-overload pattern.
            Debug(className, functionName, null, message, args);
        }

        public void Debug(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(global::NLog.LogLevel.Debug, className, functionName, ex, message, args);
        }

        public void Debug(string className, string functionName, Exception ex)
        {
            // An empty message with null parameters records just the exception.
            Log(global::NLog.LogLevel.Debug, className, functionName, ex, string.Empty, null);
        }

        public void Error(string className, string functionName, string message, params object[] args)
        {
            Error(className, functionName, null, message, args);
        }

        public void Error(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(global::NLog.LogLevel.Error, className, functionName, ex, message, args);
        }

        public void Error(string className, string functionName, Exception ex)
        {
            Log(global::NLog.LogLevel.Error, className, functionName, ex, string.Empty, null);
        }

        public void Fatal(string className, string functionName, string message, params object[] args)
        {
            Fatal(className, functionName, null, message, args);
        }

        public void Fatal(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(global::NLog.LogLevel.Fatal, className, functionName, ex, message, args);
        }

        public void Fatal(string className, string functionName, Exception ex)
        {
            Log(global::NLog.LogLevel.Fatal, className, functionName, ex, string.Empty, null);
        }

        public void Info(string className, string functionName, string message, params object[] args)
        {
            Info(className, functionName, null, message, args);
        }

        public void Info(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(global::NLog.LogLevel.Info, className, functionName, ex, message, args);
        }

        public void Info(string className, string functionName, Exception ex)
        {
            Log(global::NLog.LogLevel.Info, className, functionName, ex, string.Empty, null);
        }

        /// <summary>
        /// Rewrites every rule in the current NLog configuration so the chosen level and all more
        /// severe levels are enabled and all less severe ones disabled, e.g. Warn enables Fatal,
        /// Error and Warn and disables Info, Debug and Trace. Does nothing when no configuration or
        /// rule list is loaded.
        /// </summary>
        public void SetLogLevel(Echo.Tracing.LogLevel level)
        {
            if (LogManager.Configuration != null
            && LogManager.Configuration.LoggingRules != null)
            {
                foreach (var rule in LogManager.Configuration.LoggingRules)
                {
                    // A level value that matches no case leaves the rule as it was.
                    switch (level)
                    {
                        case Echo.Tracing.LogLevel.Fatal:
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Fatal);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Error);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Warn);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Info);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Debug);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Trace);
                            break;
                        case Echo.Tracing.LogLevel.Error:
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Fatal);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Error);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Warn);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Info);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Debug);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Trace);
                            break;
                        case Echo.Tracing.LogLevel.Warn:
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Fatal);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Error);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Warn);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Info);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Debug);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Trace);
                            break;
                        case Echo.Tracing.LogLevel.Info:
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Fatal);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Error);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Warn);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Info);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Debug);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Trace);
                            break;
                        case Echo.Tracing.LogLevel.Debug:
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Fatal);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Error);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Warn);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Info);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Debug);
                            rule.DisableLoggingForLevel(global::NLog.LogLevel.Trace);
                            break;
                        case Echo.Tracing.LogLevel.Trace:
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Fatal);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Error);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Warn);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Info);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Debug);
                            rule.EnableLoggingForLevel(global::NLog.LogLevel.Trace);
                            break;
                    }
                }
                // Loggers created earlier only pick up the changed rules after this call, so it
                // runs once, after the loop over all rules.
                LogManager.ReconfigExistingLoggers();
            }
        }

        public void Trace(string className, string functionName, string message, params object[] args)
        {
            Trace(className, functionName, null, message, args);
        }

        public void Trace(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(global::NLog.LogLevel.Trace, className, functionName, ex, message, args);
        }

        public void Trace(string className, string functionName, Exception ex)
        {
            Log(global::NLog.LogLevel.Trace, className, functionName, ex, string.Empty, null);
        }

        public void Warn(string className, string functionName, string message, params object[] args)
        {
            Warn(className, functionName, null, message, args);
        }

        public void Warn(string className, string functionName, Exception ex, string message, params object[] args)
        {
            Log(global::NLog.LogLevel.Warn, className, functionName, ex, message, args);
        }

        public void Warn(string className, string functionName, Exception ex)
        {
            Log(global::NLog.LogLevel.Warn, className, functionName, ex, string.Empty, null);
        }

        /// <summary>
        /// Builds an NLog event whose logger name is "className.functionName", e.g. "Repo.Save",
        /// with the message as a format string and args as its parameters, then writes it. The
        /// empty catch swallows any exception from building or writing, so a logging failure never
        /// reaches the caller.
        /// </summary>
        private void Log(global::NLog.LogLevel level, string className, string functionName, Exception ex, string formattedMessage, params object[] args)
        {
            try
            {
                var info = new global::NLog.LogEventInfo(level, string.Format("{0}.{1}", className, functionName), formattedMessage);
                // Parameters are stored unformatted; formatting is left to NLog when the event is
                // rendered.
                info.Parameters = args;
                if (ex != null)
                {
                    info.Exception = ex;
                }
                // Passing typeof(NLogWriter) as the wrapper type lets NLog skip this class's
                // frames when working out the caller for call-site layouts.
                logger.Log(typeof(NLogWriter), info);
            }
            catch
            { }
        }
    }
}
