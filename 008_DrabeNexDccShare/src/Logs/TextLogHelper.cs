/*
 * Writes log messages as plain text to one file per level per day under LogHelper.LogPath. Every
 * overload reduces to a message string passed to the private Write. Write picks the file name and
 * either writes at once or, when LogHelper.UseThread is set, queues the write on the thread pool.
 * An exception is appended to the message as its ToString text after a newline.
 */
using DrabeNex.DccShare.Utitlity;
using System;

namespace DrabeNex.DccShare.Logs
{
    /// <summary>文本日志</summary>
    public sealed class TextLogHelper : ILogHelper
    {
        #region 构造

        /// <summary>
        /// Each call returns a new instance; instances hold no state, since everything Write reads
        /// is static on LogHelper.
        /// </summary>
        public static ILogHelper Create()
        {
            return new TextLogHelper();
        }

        #endregion 构造

        #region Debug日志

        public void Debug(string message)
        {
            Write("Debug", message);
        }
        public void Debug<T>(T log) where T : ILogInfo
        {
            this.Debug(log?.GetMessage() ?? "");
        }
        public void Debug(Exception exception, string message = "")
        {
            // A blank message still yields a leading newline before the exception text, and a null
            // exception leaves a trailing newline.
            this.Debug($"{message}{Environment.NewLine}{exception}");
        }


        public void Debug<T>(Exception exception, T log) where T : ILogInfo
        {
            // A null log is not replaced explicitly here; string interpolation renders it as an
            // empty string.
            this.Debug($"{log?.GetMessage()}{Environment.NewLine}{exception}");
        }
        #endregion Debug日志

        #region Error日志

        public void Error(string message)
        {
            Write("Error", message);
        }

        public void Error<T>(T log) where T : ILogInfo
        {
            this.Error(log?.GetMessage() ?? "");
        }
        public void Error(Exception exception, string message = "")
        {
            this.Error($"{message}{Environment.NewLine}{exception}");
        }

        public void Error<T>(Exception exception, T log) where T : ILogInfo
        {
            this.Error($"{log?.GetMessage()}{Environment.NewLine}{exception}");
        }

        #endregion Error日志

        #region Fatal日志

        public void Fatal(string message)
        {
            Write("Fatal", message);
        }

        public void Fatal<T>(T log) where T : ILogInfo
        {
            string message = log?.GetMessage() ?? "";
            Write("Fatal", message);
        }

        #endregion Fatal日志

        #region Info日志

        public void Info(string message)
        {
            Write("Info", message);
        }
        public void Info<T>(T log) where T : ILogInfo
        {
            string message = log?.GetMessage() ?? "";
            Write("Info", message);
        }

        #endregion Info日志

        #region Trace日志

        public void Trace(string message)
        {
            Write("Trace", message);
        }
        public void Trace<T>(T log) where T : ILogInfo
        {
            string message = log?.GetMessage() ?? "";
            Write("Trace", message);
        }

        #endregion Trace日志

        #region Warn日志

        public void Warn(string message)
        {
            Write("Warn", message);
        }

        public void Warn<T>(T log) where T : ILogInfo
        {
            string message = log?.GetMessage() ?? "";
            Write("Warn", message);
        }
        public void Warn(Exception exception, string message = "")
        {
            this.Warn($"{message}{Environment.NewLine}{exception}");
        }

        public void Warn<T>(Exception exception, T log) where T : ILogInfo
        {
            this.Warn($"{log?.GetMessage()}{Environment.NewLine}{exception}");
        }

        #endregion Warn日志
        private static void Write(string logType, string message)
        {
            try
            {
                // The name is the level plus the local date in yyyyMMdd form and .log, so each
                // level starts a new file every day.
                var path = $"{logType}{DateTime.Now:yyyyMMdd}.log";
                var fileName = PathHelper.CombineFileName(LogHelper.LogPath, path, true);

                // With UseThread the write is queued and this method returns at once, so writes
                // from separate calls may finish in any order.
                if (LogHelper.UseThread)
                    Task.Run(() => FileHelper.WriteFile(fileName, message));
                else
                    FileHelper.WriteFile(fileName, message);
            }
            catch
            {
            }
        }
    }
}
