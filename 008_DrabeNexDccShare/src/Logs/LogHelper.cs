/*
 * Static logging facade: each level method forwards to the replaceable Logger, which starts as
 * Default, so callers never hold a logger instance. Create swaps the sink at runtime. The string
 * extension methods let a message log itself. LogPath is built from the application root plus
 * "logs" on first read unless a value has been assigned.
 */
using DrabeNex.DccShare.Utitlity;

namespace DrabeNex.DccShare.Logs;

public static class LogHelper
{
    /// <summary>
    /// 日志路径映射的关系
    /// </summary>
    static string? _logPath;

    public static readonly ILogHelper Default = TextLogHelper.Create();

    public static ILogHelper Logger { get; set; } = Default;

    public static string LogId { get; set; } = string.Empty;

    public static string LogPath
    {
        // The first read stores the combined path and later reads reuse it until the setter
        // replaces it; assigning null makes the next read build it again.
        get => _logPath ?? (_logPath = GetLogPath());
        set => _logPath = value;
    }

    public static bool UseThread
    {
        get; set;
    }

    public static ILogHelper Create(ILogHelper logger)
    {
        // Passing null restores Default instead of leaving no sink. The ?. in the forwarding
        // methods still guards against null assigned directly through the Logger setter.
        Logger = logger ?? Default;

        return Logger;
    }

    public static void Debug(string message)
    {
        Logger?.Debug(message);
    }

    public static void Debug<T>(T log) where T : ILogInfo
    {
        Logger?.Debug(log);
    }

    public static void Debug(Exception exception, string message = "")
    {
        Logger?.Debug(exception, message);
    }

    public static void Debug<T>(Exception exception, T log) where T : ILogInfo
    {
        Logger?.Debug(exception, log);
    }

    public static void Error(string message)
    {
        Logger?.Error(message);
    }

    public static void Error<T>(T log) where T : ILogInfo
    {
        Logger?.Error(log);
    }

    public static void Error(Exception exception, string message = "")
    {
        Logger?.Error(exception, message);
    }

    public static void Error<T>(Exception exception, T log) where T : ILogInfo
    {
        Logger?.Error(exception, log);
    }

    public static void Fatal(string message)
    {
        Logger?.Fatal(message);
    }

    public static void Fatal<T>(T log) where T : ILogInfo
    {
        Logger?.Fatal(log);
    }

    public static void Info(string message)
    {
        Logger?.Info(message);
    }

    public static void Info<T>(T log) where T : ILogInfo
    {
        Logger?.Info(log);
    }

    public static void Trace(string message)
    {
        Logger?.Trace(message);
    }

    public static void Trace<T>(T log) where T : ILogInfo
    {
        Logger?.Trace(log);
    }

    public static void Warn(string message)
    {
        Logger?.Warn(message);
    }

    public static void Warn<T>(T log) where T : ILogInfo
    {
        Logger?.Warn(log);
    }

    public static void Warn(Exception exception, string message = "")
    {
        Logger?.Warn(exception, message);
    }

    public static void Warn<T>(Exception exception, T log) where T : ILogInfo
    {
        Logger?.Warn(exception, log);
    }

    public static void WriteDebugLine(this string message)
    {
        Debug(message);
    }

    public static void WriteErrorLine(this string str, string loggerName = "")
    {
        // The logger name is joined straight onto the text with no separator, so "Db" and "failed"
        // give "Dbfailed".
        Logger?.Error(loggerName + str);
    }

    public static void WriteInfoLine(this string str, string loggerName = "")
    {
        Logger?.Info(loggerName + str);
    }

    static string GetLogPath()
    {
        return PathHelper.CombinePathName(PathHelper.RootPath, "logs", true);
    }
}
