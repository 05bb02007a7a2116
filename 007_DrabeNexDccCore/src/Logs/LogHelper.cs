/*
 * Static front end that forwards every log call to the current ILogHelper. Logger starts as a text
 * logger created once at type initialization and can be replaced through Create or its setter. All
 * calls use null-conditional access, so a null Logger drops messages silently. The string
 * extensions let any text be logged directly, and LogPath is resolved lazily under the application
 * root.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccCore.Logs;

public static class LogHelper
{

    public static readonly ILogHelper Default = TextLogHelper.Create();
    public static string LogId { get; set; }
    private static string _logPath = null;
    public static string LogPath
    {
        // Computed on first read and cached; assigning null makes the next read compute it again.
        get => _logPath ?? (_logPath = GetLogPath());
        set => _logPath = value;
    }
    public static ILogHelper Logger { get; set; } = Default;


    public static bool UseThread { get; set; }


    public static ILogHelper Create(ILogHelper logger)
    {
        // A null logger restores Default, and the logger now installed is returned.
        return Logger = logger ?? Default;
    }
    /// <summary>
    /// 写调试日志
    /// </summary>
    public static void Debug(string message) => Logger?.Debug(message);
    /// <summary>
    /// 写调试日志
    /// </summary>
    public static void Debug<T>(T log) where T : ILogInfo => Logger?.Debug(log);



    /// <summary>
    /// 写调试异常信息
    /// </summary>
    public static void Debug(Exception exception, string message = "") => Logger?.Debug(exception, message);
    /// <summary>
    /// 写调试异常信息
    /// </summary>
    public static void Debug<T>(Exception exception, T log) where T : ILogInfo => Logger?.Debug(exception, log);

    /// <summary>
    /// 写错误信息
    /// </summary>
    public static void Error(string message) => Logger?.Error(message);

    /// <summary>
    /// 写错误信息
    /// </summary>
    public static void Error<T>(T log) where T : ILogInfo => Logger?.Error(log);

    /// <summary>
    /// 写错误异常信息
    /// </summary>
    public static void Error(Exception exception, string message = "") => Logger?.Error(exception, message);

    /// <summary>
    /// 写错误信息
    /// </summary>
    public static void Error<T>(Exception exception, T log) where T : ILogInfo => Logger?.Error(exception, log);

    public static void Fatal(string message) => Logger?.Fatal(message);

    /// <summary>
    /// 写致命错误信息
    /// </summary>
    public static void Fatal<T>(T log) where T : ILogInfo => Logger?.Fatal(log);
    /// <summary>
    /// 写消息信息
    /// </summary>
    public static void Info(string message) => Logger?.Info(message);

    /// <summary>
    /// 写消息信息
    /// </summary>
    public static void Info<T>(T log) where T : ILogInfo => Logger?.Info(log);

    /// <summary>
    /// 写跟踪信息
    /// </summary>
    public static void Trace(string message) => Logger?.Trace(message);

    /// <summary>
    /// 写跟踪信息
    /// </summary>
    public static void Trace<T>(T log) where T : ILogInfo => Logger?.Trace(log);

    /// <summary>
    /// 写警告信息
    /// </summary>
    public static void Warn(string message) => Logger?.Warn(message);


    /// <summary>
    /// 写警告信息
    /// </summary>
    public static void Warn<T>(T log) where T : ILogInfo => Logger?.Warn(log);
    /// <summary>
    /// 写警告异常信息
    /// </summary>
    public static void Warn(Exception exception, string message = "") => Logger?.Warn(exception, message);

    /// <summary>
    /// 写警告异常信息
    /// </summary>
    public static void Warn<T>(Exception exception, T log) where T : ILogInfo => Logger?.Warn(exception, log);

    public static void WriteDebugLine(this string message)
    {
        Debug(message);
    }

    /// <summary>
    /// loggerName is prepended with no separator, so "Db" and "fail" log "Dbfail".
    /// </summary>
    public static void WriteErrorLine(this string str, string loggerName = "")
    {
        Logger?.Error(loggerName + str);
    }

    public static void WriteInfoLine(this string str, string loggerName = "")
    {
        Logger?.Info(loggerName + str);
    }


    private static string GetLogPath()
    {
        // Points at a "logs" folder under PathHelper.RootPath.
        return PathHelper.CombinePathName( PathHelper.RootPath, "logs", true);

    }
}
