/*
 * Sends log messages and exceptions to NLog, configured from Config/NLog.config under
 * PathHelper.RootPath. Create returns an instance only when that file exists and loads, and null
 * otherwise. Every public overload turns its input into a message string, an optional exception
 * and a level, then passes them to the private Write. Write chooses between the plain logger calls
 * and a LogEventInfo that carries LogHelper.LogId, and it swallows every failure so that logging
 * never throws into the caller.
 */
using System;
using System.IO;
using NLog;
using NLog.Config;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccCore.Logs
{
    /// <summary>
    /// NLOG日志
    /// </summary>
    public class NLogHelper : ILogHelper
    {
        /// <summary>
        /// NLogHelper构造器
        /// </summary>
        /// <returns></returns>
        public static NLogHelper Create()
        {
            try
            {
                // The path is joined with a forward slash, which .NET accepts as a separator on
                // Windows as well.
                var cfgPath = PathHelper.RootPath + "/Config/NLog.config";
                // A missing config file yields null and no logger is set up; the caller gets the
                // same result as when loading fails below.
                if (!File.Exists(cfgPath)) return null;

                // The instance is created before the configuration is assigned, so its Log field
                // is taken from LogManager first; assigning LogManager.Configuration afterwards
                // reconfigures loggers that already exist.
                var helper = new NLogHelper();

                // 配置文件获取
                LogManager.Configuration = new XmlLoggingConfiguration(cfgPath);

                return helper;
            }
            catch (Exception ex)
            {
                // A broken config file is reported through LogHelper.Default, not through this
                // class, because this instance never finished setting up.
                LogHelper.Default.Error(ex);

                return null;
            }
        }

        #region 8级 Debug

        /// <summary>
        /// Debug
        /// </summary>
        public void Debug(string message)
        {
            // A message with no exception goes through the exception overload with a null
            // exception, so it takes the first branch there.
            Debug(null, message);
        }

        /// <summary>
        /// Debug
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="log">T</param>
        public void Debug<T>(T log) where T : ILogInfo
        {
            // A null log becomes an empty message rather than a null one.
            var msg = log?.GetMessage() ?? "";

            Debug(null, msg);
        }

        /// <summary>
        /// Debug
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exception">异常</param>
        /// <param name="log">T</param>
        public void Debug<T>(Exception exception, T log) where T : ILogInfo
        {
            var msg = log?.GetMessage() ?? "";

            Debug(exception, msg);
        }

        /// <summary>
        /// Debug
        /// </summary>
        public void Debug(Exception exception, string message = "")
        {
            // The three branches only run when LogHelper.LogId is blank; otherwise Write logs the
            // message and exception together in a single event.
            Write(() =>
            {
                // With an exception and a blank message, the exception-only overload is used so
                // that no empty text is written beside it.
                if (exception == null)
                    this.Log.Debug(message);

                else if (string.IsNullOrWhiteSpace(message))
                    this.Log.Debug(exception);

                else
                    this.Log.Debug(exception, message);

            }, LogLevel.Debug, message, exception);
        }

        #endregion

        #region 4级 Error
        
        /// <summary>
        /// Error
        /// </summary>
        public void Error(Exception exception, string message = "")
        {
            // Same branch rules as Debug: a null exception logs only the message, and a blank
            // message logs only the exception.
            Write(() =>
            {
                if (exception == null)
                    this.Log.Error(message);

                else if (string.IsNullOrWhiteSpace(message))
                    this.Log.Error(exception);

                else
                    this.Log.Error(exception, message);

            },  LogLevel.Error, message, exception);
        }

        /// <summary>
        /// Error
        /// </summary>
        public void Error(string message)
        {
            // Passing a null exception sends the message down the message-only branch.
            Error(null, message);
        }

        /// <summary>
        /// Error
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="log">消息Key</param>
        public void Error<T>(T log) where T : ILogInfo
        {
            // A null log gives an empty message, so a blank error line is still written.
            var msg = log?.GetMessage() ?? "";

            Error(null, msg);
        }

        /// <summary>
        /// Error
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exception">异常</param>
        /// <param name="log">log</param>
        public void Error<T>(Exception exception, T log) where T : ILogInfo
        {
            // The exception is kept and the ILogInfo text is passed as the message.
            var msg = log?.GetMessage() ?? "";

            Error(exception, msg);
        }

        #endregion

        #region 1级 fatal

        /// <summary>
        /// 致命错误
        /// </summary>
        public void Fatal(string msg)
        {
            // Fatal has no exception overload, so the message goes to Write unchanged, even when
            // it is empty or null.
            Write(() =>
            {
                this.Log.Fatal(msg);

            }, LogLevel.Fatal, msg);
        }

        /// <summary>
        /// Fatal
        /// </summary>
        public void Fatal<T>(T log) where T : ILogInfo
        {
            // A null log is replaced with an empty string before it reaches Fatal(string).
            var str = log?.GetMessage() ?? "";

            Fatal(str);
        }

        #endregion

        #region 2级 Info

        /// <summary>
        /// Info
        /// </summary>
        public void Info<T>(T log) where T : ILogInfo
        {
            // The ILogInfo text, or an empty string for a null log, is logged at Info.
            var msg = log?.GetMessage() ?? "";

            Info(msg);
        }

        /// <summary>
        /// Info
        /// </summary>
        public void Info(string message)
        {
            // The Info call inside the lambda runs only when there is no LogId to attach.
            Write(() =>
            {
                Log.Info(message);

            }, LogLevel.Info, message);
        }

        #endregion

        #region 7级 Trace

        /// <summary>
        /// Trace
        /// </summary>
        public void Trace(string msg)
        {
            // Trace messages go through Write like the other levels, so they get the same LogId
            // handling.
            Write(() =>
            {
                this.Log.Trace(msg);

            }, LogLevel.Trace, msg);
        }

        /// <summary>
        /// Trace
        /// </summary>
        public void Trace<T>(T log) where T : ILogInfo
        {
            // A null log becomes an empty message.
            var msg = log?.GetMessage() ?? "";

            Trace(msg);
        }

        #endregion

        #region 3级 Warn

        /// <summary>
        /// Warn
        /// </summary>
        public void Warn(string message)
        {
            // The string overload passes a null exception, so only the message is logged.
            Warn(null, message);
        }

        /// <summary>
        /// Warn
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="log">log</param>
        public void Warn<T>(T log) where T : ILogInfo
        {
            // A null log becomes an empty message before the exception overload is called.
            var msg = log?.GetMessage() ?? "";

            Warn(null, msg);
        }

        /// <summary>
        /// Warn
        /// </summary>
        public void Warn(Exception exception, string message = "")
        {
            Write(() =>
            {
                if (exception == null)
                    this.Log.Warn(message);

                else if (string.IsNullOrWhiteSpace(message))
                    this.Log.Warn(exception);

                else
                    this.Log.Warn(exception, message);

            }, LogLevel.Warn, message, exception);
        }

        /// <summary>
        /// Warn
        /// </summary>
        public void Warn<T>(Exception exception, T log) where T : ILogInfo
        {
            // The exception is kept and the ILogInfo text becomes the message.
            var msg = log?.GetMessage() ?? "";

            Warn(exception, msg);
        }

        #endregion

        /// <summary>
        /// GetCurrentClassLogger
        /// </summary>
        private readonly Logger Log = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// 写日志
        /// </summary>
        private void Write(Action action, LogLevel level, string message, Exception ex = null)
        {
            // The level, message and exception are passed alongside the action because the LogId
            // path builds its own event and never runs the action.
            try
            {
                // A blank LogId means plain logger calls, so the event carries no LogId property.
                if (string.IsNullOrWhiteSpace(LogHelper.LogId))
                {
                    action?.Invoke();
                }
                else
                {
                    // The message is stored as given, so an exception with an empty message is
                    // logged as an event with empty text.
                    var data = new LogEventInfo
                    {
                        Level = level,
                        Exception = ex,
                        Message = message,
                    };

                    // Event properties can be read by layouts in NLog.config, for example as
                    // event-properties:LogId.
                    data.Properties["LogId"] = LogHelper.LogId;

                    // Logger.Log still applies the configured level rules, so events below the
                    // enabled level are dropped.
                    this.Log.Log(data);
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
