/*
 * Wraps a delegate in try/catch/finally so a failure yields a logged message, a fallback value or
 * the caught exception instead of a throw. The Debug family logs through LogHelper.Debug and the
 * Invoke family through LogHelper.Error. Otherwise both families follow the same steps, and their
 * shorter overloads forward to a full overload taking the action, exception handler, finally
 * action, fallback value and message. Finally only guarantees cleanup and lets exceptions escape.
 * InvokeException hands the exception back, and Timer builds on InvokeException to time a
 * delegate.
 */
using System.Diagnostics;
using DrabeNex.DccShare.Extensions;
using DrabeNex.DccShare.Logs;

namespace DrabeNex.DccShare.Utitlity;

public sealed class ActionHelper
{
    #region 方法

    #region 调试

    #region 无返回

    /// <summary>
    /// The order is: log, then exceptionAction, then finallyAction. A null action does nothing, but
    /// finallyAction still runs. An exception thrown by exceptionAction escapes, after
    /// finallyAction has run.
    /// </summary>
    public static void Debug(Action action, Action<Exception>? exceptionAction, Action? finallyAction,
        string error = "")
    {
        try
        {
            action?.Invoke();
        }
        catch (Exception e)
        {
            LogHelper.Debug(e, error);
            exceptionAction?.Invoke(e);
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    public static void Debug(Action action, Action? finallyAction, string error = "") =>
        Debug(action, null, finallyAction, error);

    public static void Debug(Action action, Action<Exception>? exceptionAction, string error = "") =>
        Debug(action, exceptionAction, null, error);

    public static void Debug(Action action, string error = "") =>
        Debug(action, null, null, error);

    #endregion

    #region 有返回值

    /// <summary>
    /// When a Func handler is given, its result replaces expValue as the return value. expValue is
    /// used only when no handler is supplied.
    /// </summary>
    public static T? Debug<T>(Func<T?> action, Func<Exception, T?>? exceptionAction, Action? finallyAction,
        T? expValue = default,
        string error = "")
    {
        try
        {
            return action();
        }
        catch (Exception e)
        {
            LogHelper.Debug(e, error);
            // For example, with the handler e => -1 the call returns -1, whatever expValue is.
            return exceptionAction == null ? expValue : exceptionAction(e);
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    public static T? Debug<T>(Func<T?> action, Func<Exception, T?>? exceptionAction, T? expValue = default,
        string error = "") =>
        Debug(action, exceptionAction, null, expValue, error);

    /// <summary>
    /// The cast selects the Func-handler overload. A bare null converts to both Func&lt;Exception,
    /// T?&gt; and Action&lt;Exception&gt;, so the call would be ambiguous.
    /// </summary>
    public static T? Debug<T>(Func<T?> action, T? expValue, string error = "") =>
        Debug(action, (Func<Exception, T?>?)null, null, expValue, error);

    public static T? Debug<T>(Func<T?> action, string error = "") =>
        Debug(action, (Func<Exception, T?>?)null, null, default, error);

    public static T? Debug<T>(Func<T?> action, Action? finallyAction, T? expValue = default, string error = "") =>
        Debug(action, (Func<Exception, T?>?)null, finallyAction, expValue, error);

    public static T? Debug<T>(Func<T?> action, Action<Exception>? exceptionAction, T? expValue = default,
        string error = "") =>
        Debug(action, exceptionAction, null, expValue, error);

    /// <summary>
    /// An Action handler can only observe the exception. After a failure this overload returns
    /// expValue.
    /// </summary>
    public static T? Debug<T>(Func<T?> action, Action<Exception>? exceptionAction, Action? finallyAction,
        T? expValue = default,
        string error = "")
    {
        try
        {
            return action();
        }
        catch (Exception e)
        {
            LogHelper.Debug(e, error);
            if (exceptionAction != null) exceptionAction(e);
            return expValue;
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    #endregion

    #endregion

    #region 无异常处理

    #region 无返回值

    /// <summary>
    /// Without a catch, the exception reaches the caller once finallyAction has run.
    /// </summary>
    public static void Finally(Action action, Action? finallyAction)
    {
        try
        {
            action();
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    #endregion

    #region 有返回值

    public static T Finally<T>(Func<T> action, Action? finallyAction)
    {
        try
        {
            return action();
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    #endregion

    #endregion

    #region 吞掉异常

    #region 吞掉异常_返回Exception

    /// <summary>
    /// A null return means the action completed. The exception is returned, never rethrown, and
    /// finallyAction runs before the caller receives the value.
    /// </summary>
    public static Exception? InvokeException(Action action, Action? finallyAction)
    {
        try
        {
            action();
            return null; // 没有异常时返回 null
        }
        catch (Exception e)
        {
            return e; // 返回捕获的异常
        }
        finally
        {
            finallyAction?.Invoke(); // 执行 finally 操作
        }
    }

    #endregion

    #region 吞掉异常_返回Exception加T

    public static (T? result, Exception? error) InvokeException<T>(Func<T> action, Action? finallyAction)
    {
        try
        {
            var result = action();
            return (result, null); // 返回结果和 null
        }
        catch (Exception e)
        {
            // default is null for reference types and zero or false for value types. A failure and
            // a success that returns default differ only in error.
            return (default, e); // 返回 null 和异常
        }
        finally
        {
            finallyAction?.Invoke(); // 执行 finally 操作
        }
    }

    #endregion

    #endregion

    #region 测试运行时间

    #region 无返回

    /// <summary>
    /// 返回运行时间
    /// </summary>
    public static (string time, Exception? e) Timer(Action action, Stopwatch? sw = null)
    {
        sw = TimeHelper.StartStopwatch(sw);
        // Passing sw.Stop as the finally action stops the clock when the action ends, whether or
        // not it threw, so Elapsed is read from a stopped watch.
        Exception? exception = InvokeException(action, sw.Stop);
        return (sw.Elapsed.GetTimeString(), exception);
    }

    #endregion

    #region 有返回值

    public static (T? result, string time, Exception? e) Timer<T>(Func<T?> action, Stopwatch? sw = null)
    {
        sw = TimeHelper.StartStopwatch(sw);
        // Same stopping rule as the void Timer; the result is default when the action threw.
        var (result, exception) = InvokeException(action, sw.Stop);
        return (result, sw.Elapsed.GetTimeString(), exception);
    }

    #endregion

    #endregion

    #endregion

    #region 调用

    #region 返回集合

    /// <summary>
    /// This overload has no handler or finally action. Failure returns null, so null can mean
    /// either a failure or an action that returned null.
    /// </summary>
    public static List<T>? Invoke<T>(Func<List<T>?> action, string error = "")
    {
        try
        {
            return action();
        }
        catch (Exception e)
        {
            LogHelper.Error(e, error);
            return null;
        }
    }

    #endregion

    #region 无结果

    /// <summary>
    /// Same sequence as the void Debug, but logged at Error level.
    /// </summary>
    public static void Invoke(Action? action, Action<Exception>? exceptionAction, Action? finallyAction,
        string error = "")
    {
        try
        {
            action?.Invoke();
        }
        catch (Exception e)
        {
            LogHelper.Error(e, error);
            exceptionAction?.Invoke(e);
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    public static void Invoke(Action action, Action? finallyAction, string error = "") =>
        Invoke(action, null, finallyAction, error);

    public static void Invoke(Action action, Action<Exception>? exceptionAction, string error = "") =>
        Invoke(action, exceptionAction, null, error);

    public static void Invoke(Action action, string error = "") =>
        Invoke(action, null, null, error);

    #endregion

    #region 有结果

    /// <summary>
    /// Same as the Action-handler Debug&lt;T&gt;, but logged at Error level: a failure always
    /// returns expValue.
    /// </summary>
    public static T? Invoke<T>(Func<T?> action, Action<Exception>? exceptionAction, Action? finallyAction,
        T? expValue = default,
        string error = "")
    {
        try
        {
            return action();
        }
        catch (Exception e)
        {
            LogHelper.Error(e, error);
            if (exceptionAction != null) exceptionAction(e);
            return expValue;
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    /// <summary>
    /// The Func handler's result replaces expValue when a handler is supplied, as in
    /// Debug&lt;T&gt;.
    /// </summary>
    public static T? Invoke<T>(Func<T?> action, Func<Exception, T?>? exceptionAction, Action? finallyAction,
        T? expValue = default,
        string error = "")
    {
        try
        {
            return action();
        }
        catch (Exception e)
        {
            LogHelper.Error(e, error);
            return exceptionAction == null ? expValue : exceptionAction(e);
        }
        finally
        {
            finallyAction?.Invoke();
        }
    }

    public static T? Invoke<T>(Func<T?> action, Func<Exception, T?>? exceptionAction, T? expValue = default,
        string error = "") =>
        Invoke(action, exceptionAction, null, expValue, error);

    /// <summary>
    /// The cast avoids the same Func/Action ambiguity that a bare null would cause.
    /// </summary>
    public static T? Invoke<T>(Func<T?> action, T? expValue, string error = "") =>
        Invoke(action, (Func<Exception, T?>?)null, null, expValue, error);

    public static T? Invoke<T>(Func<T?> action, string error = "") =>
        Invoke(action, (Func<Exception, T?>?)null, null, default, error);

    public static T? Invoke<T>(Func<T?> action, Action? finallyAction, T? expValue = default, string error = "") =>
        Invoke(action, (Func<Exception, T?>?)null, finallyAction, expValue, error);

    public static T? Invoke<T>(Func<T?> action, Action<Exception>? exceptionAction, T? expValue = default,
        string error = "") =>
        Invoke(action, exceptionAction, null, expValue, error);

    #endregion

    #endregion
}
