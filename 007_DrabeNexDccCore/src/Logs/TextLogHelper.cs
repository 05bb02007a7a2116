/*
 * Writes log messages as plain text to one file per level per day, in the folder given by
 * LogHelper.LogPath. Every overload becomes a single string: an exception is placed on a new line
 * after the message, using its ToString text. All of them end in the static Write, which builds
 * the file name and hands the text to FileHelper.WriteFile. When LogHelper.UseThread is set, that
 * write runs on a Task.Run and the call returns at once. Any failure is swallowed.
 */
using DrabeNex.DccCore.Utility;
using System;
using System.Threading.Tasks;

namespace DrabeNex.DccCore.Logs
{
    /// <summary>
    /// 文本日志;  （本地文件记录方式）
    /// </summary>
    public sealed class TextLogHelper : ILogHelper
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <returns></returns>
        public static ILogHelper Create()
        {
            // Keeps no state, so each call returns a new instance, and all instances write to the
            // same daily files.
            return new TextLogHelper();
        }

        #region Debug

        /// <summary>
        /// Debug
        /// </summary>
        public void Debug(string message)
        {
            // The level name passed here becomes the prefix of the file name, so Debug text goes
            // to its own daily file.
            Write("Debug", message);
        }

        /// <summary>
        /// Debug
        /// </summary>
        public void Debug<T>(T log) where T : ILogInfo
        {
            // A null log is written as an empty message.
            this.Debug(log?.GetMessage() ?? "");
        }

        /// <summary>
        /// Debug
        /// </summary>
        public void Debug(Exception exception, string message = "")
        {
            // The message comes first and the exception follows on a new line; a null exception
            // leaves only the message and a trailing line break.
            Debug($"{message}{Environment.NewLine}{exception}");
        }

        /// <summary>
        /// Debug
        /// </summary>
        public void Debug<T>(Exception exception, T log) where T : ILogInfo
        {
            // A null log gives an empty first line, followed by the exception text.
            Debug($"{log?.GetMessage()}{Environment.NewLine}{exception}");
        }

        #endregion

        #region Error

        /// <summary>
        /// Error
        /// </summary>
        public void Error(string message)
        {
            // Error text goes to the daily file whose name starts with Error.
            Write("Error", message);
        }

        /// <summary>
        /// Error
        /// </summary>
        public void Error<T>(T log) where T : ILogInfo
        {
            this.Error(log?.GetMessage() ?? "");
        }

        /// <summary>
        /// Error
        /// </summary>
        public void Error(Exception exception, string message = "")
        {
            // Same layout as Debug: the message, a newline, then the exception's ToString output.
            Error($"{message}{Environment.NewLine}{exception}");
        }

        /// <summary>
        /// Error
        /// </summary>
        public void Error<T>(Exception exception, T log) where T : ILogInfo
        {
            // The ILogInfo text comes first, then the exception on the next line.
            Error($"{log?.GetMessage()}{Environment.NewLine}{exception}");
        }

        #endregion

        #region Fatal

        /// <summary>
        /// Fatal
        /// </summary>
        public void Fatal(string message)
        {
            // Fatal writes the message as given, with no exception overload.
            Write("Fatal", message);
        }

        /// <summary>
        /// Fatal
        /// </summary>
        public void Fatal<T>(T log) where T : ILogInfo
        {
            // Unlike the Debug and Error overloads, a null log is passed on as a null message, not
            // an empty string.
            Fatal(log?.GetMessage());
        }

        #endregion

        #region Info

        /// <summary>
        /// Info
        /// </summary>
        public void Info(string message)
        {
            // Info text goes to the daily file whose name starts with Info.
            Write("Info", message);
        }

        /// <summary>
        /// Info
        /// </summary>
        public void Info<T>(T log) where T : ILogInfo
        {
            // A null log is passed on as a null message.
            Info(log?.GetMessage());
        }

        #endregion

        #region Trace

        /// <summary>
        /// Trace
        /// </summary>
        public void Trace(string message)
        {
            // Trace text goes to the daily file whose name starts with Trace.
            Write("Trace", message);
        }

        /// <summary>
        /// Trace
        /// </summary>
        public void Trace<T>(T log) where T : ILogInfo
        {
            // A null log is passed on as a null message.
            Trace(log?.GetMessage());
        }

        #endregion

        #region Warn

        /// <summary>
        /// Warn
        /// </summary>
        public void Warn(string message)
        {
            // Warn text goes to the daily file whose name starts with Warn.
            Write("Warn", message);
        }

        /// <summary>
        /// Warn
        /// </summary>
        public void Warn<T>(T log) where T : ILogInfo
        {
            // A null log is passed on as a null message.
            Warn(log?.GetMessage());
        }

        /// <summary>
        /// Warn
        /// </summary>
        public void Warn(Exception exception, string message = "")
        {
            // Same layout as the other exception overloads: the message, a newline, then the
            // exception.
            Warn($"{message}{Environment.NewLine}{exception}");
        }

        /// <summary>
        /// Warn
        /// </summary>
        public void Warn<T>(Exception exception, T log) where T : ILogInfo
        {
            // The ILogInfo text comes first, then the exception on the next line.
            Warn($"{log?.GetMessage()}{Environment.NewLine}{exception}");
        }

        #endregion

        #region Private

        /// <summary>
        /// 写日志
        /// </summary>
        private static void Write(string logType, string message)
        {
            // fileName is declared outside the try so the Task.Run lambda captures one fixed path.
            string fileName;
            // Each entry starts with its time and ends its own line.
            message = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}{Environment.NewLine}";

            try
            {
                // The name is the level plus the local date as yyyyMMdd plus .log, so a new file
                // starts each local day for each level.
                var file = $"{logType}{DateTime.Now:yyyyMMdd}.log";

                // The file name is joined to LogHelper.LogPath before any write, so both branches
                // below use the same path.
                fileName = PathHelper.CombineFileName(LogHelper.LogPath, file, true);

                // With UseThread on, Write returns before the text reaches disk, and an error
                // thrown inside the task is not seen by the catch below.
                if (LogHelper.UseThread)
                {
                    //写日志，通过线程执行！防止被阻塞!
                    Task.Run(() =>
                    {
                        // Several queued tasks can call WriteFile on the same file at once; their
                        // order is not guaranteed.
                        FileHelper.WriteFile(fileName, message);
                    });
                }
                else
                {
                    // In the synchronous branch, an error from WriteFile is caught and dropped
                    // below.
                    FileHelper.WriteFile(fileName, message);
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
