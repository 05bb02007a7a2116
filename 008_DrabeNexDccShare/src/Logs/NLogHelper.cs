/*
 * Routes the ILogHelper calls to NLog. Every level funnels into Write, which either runs the
 * supplied NLog call directly or, when LogHelper.LogId is set, ignores it and logs a LogEventInfo
 * carrying the level, message, exception and a LogId property. Create loads Data/NLog.config into
 * the process-wide LogManager.Configuration. The string and ILogInfo overloads reduce to the
 * exception-plus-message forms, and no logging failure reaches the caller.
 */
using NLog;
using NLog.Config;
using DrabeNex.DccShare.Utitlity;

namespace DrabeNex.DccShare.Logs
{
    public class NLogHelper : ILogHelper
    {
        #region 构造

        /// <summary>
        /// Returns null, not an instance, when the config file is missing or loading it throws; the
        /// exception is reported through LogHelper.Default.
        /// </summary>
        public static NLogHelper Create()
        {
            try
            {
                var configPath = PathHelper.RootPath + "/Data/NLog.config";
                if (!File.Exists(configPath))
                    return null;

                var helper = new NLogHelper();
                // This replaces the process-wide NLog configuration, so every logger in the
                // process follows this file from then on.
                LogManager.Configuration = new XmlLoggingConfiguration(configPath);
                return helper;
            }
            catch (Exception ex)
            {
                LogHelper.Default.Error(ex);
                return null;
            }
        }

        #endregion 构造

        #region Debug日志

        public void Debug(string message)
        {
            this.Debug(null, message);
        }

        /// <summary>
        /// In this and the other ILogInfo overloads, a null log becomes an empty message rather
        /// than an error.
        /// </summary>
        public void Debug<T>(T log) where T : ILogInfo
        {
            this.Debug(log?.GetMessage() ?? "");
        }
        public void Debug<T>(Exception exception, T log) where T : ILogInfo
        {
            this.Debug(exception, log?.GetMessage() ?? "");
        }
        /// <summary>
        /// Produces one of three shapes: with no exception, only the message is logged; with an
        /// exception and a blank message, only the exception; otherwise both are logged.
        /// </summary>
        public void Debug(Exception exception, string message = "")
        {
            this.Write(() =>
            {
                if (exception == null)
                {
                    Log.Debug(message);
                    return;
                }

                if (string.IsNullOrWhiteSpace(message))
                {
                    Log.Debug(exception);
                    return;
                }

                Log.Debug(exception, message);
            }, LogLevel.Debug, message, exception);
        }

        #endregion Debug日志

        #region Error日志

        public void Error(Exception exception, string message = "")
        {
            this.Write(() =>
            {
                // Error(string) passes null here, so a plain message takes this first branch.
                if (exception == null)
                    Log.Error(message);
                else
                {
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        Log.Error(exception);
                        return;
                    }

                    Log.Error(exception, message);
                }
            }, LogLevel.Error, message, exception);
        }

        public void Error(string message)
        {
            this.Error(null, message);
        }

        public void Error<T>(T log) where T : ILogInfo
        {
            this.Error(log?.GetMessage() ?? "");
        }
        public void Error<T>(Exception exception, T log) where T : ILogInfo
        {
            this.Error(exception, log?.GetMessage() ?? "");
        }

        #endregion Error日志

        #region Fatal日志

        /// <summary>
        /// Fatal, Info and Trace take no exception, so any exception text must already be part of
        /// the message.
        /// </summary>
        public void Fatal(string msg)
        {
            this.Write(() => Log.Fatal(msg), LogLevel.Fatal, msg);
        }
        public void Fatal<T>(T log) where T : ILogInfo
        {
            this.Fatal(log?.GetMessage() ?? "");
        }

        #endregion Fatal日志

        #region Info日志

        public void Info<T>(T log) where T : ILogInfo
        {
            this.Info(log?.GetMessage() ?? "");
        }

        public void Info(string message)
        {
            this.Write(() => Log.Info(message), LogLevel.Info, message);
        }

        #endregion Info日志

        #region Trace日志

        public void Trace(string msg)
        {
            this.Write(() => Log.Trace(msg), LogLevel.Trace, msg);
        }
        public void Trace<T>(T log) where T : ILogInfo
        {
            this.Trace(log?.GetMessage() ?? "");
        }

        #endregion Trace日志

        #region Warn日志

        public void Warn(string message)
        {
            this.Warn(null, message);
        }
        public void Warn<T>(T log) where T : ILogInfo
        {
            this.Warn(log?.GetMessage() ?? "");
        }
        /// <summary>
        /// Warn entries are written at Warn level, both in the lambda and in the level passed to
        /// Write, so they appear as warnings in NLog output.
        /// </summary>
        public void Warn(Exception exception, string message = "")
        {
            this.Write(() =>
            {
                if (exception == null)
                    Log.Warn(message);
                else
                {
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        Log.Warn(exception);
                        return;
                    }

                    Log.Warn(exception, message);
                }
            }, NLog.LogLevel.Warn, message, exception);
        }
        public void Warn<T>(Exception exception, T log) where T : ILogInfo
        {
            this.Warn(exception, log?.GetMessage() ?? "");
        }
        #endregion Warn日志

        #region 私有方法

        /// <summary>
        /// GetCurrentClassLogger names the logger after this class, so every entry comes from one
        /// logger name whatever the calling code is.
        /// </summary>
        private readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The action and the explicit level, message and exception describe the same entry in two
        /// ways; each call uses only one of them.
        /// </summary>
        private void Write(Action action, LogLevel level, string message, Exception? ex = null)
        {
            try
            {
                // With no LogId set, the lambda decides how the message and the exception are
                // combined.
                if (string.IsNullOrWhiteSpace(LogHelper.LogId))
                {
                    action?.Invoke();
                    return;
                }

                // With a LogId, the lambda is skipped and the level, message and exception are
                // logged together even when the message is blank or the exception is null; "LogId"
                // becomes an event property that layouts can use.
                var info = new LogEventInfo
                {
                    Level = level,
                    Exception = ex,
                    Message = message,
                    Properties =
                    {
                        ["LogId"]=LogHelper.LogId
                    },
                };

                // Any exception thrown while logging is swallowed by the catch below, so callers
                // never see it.
                Log.Log(info);
            }
            catch
            {
            }
        }

        #endregion 私有方法
    }
}
