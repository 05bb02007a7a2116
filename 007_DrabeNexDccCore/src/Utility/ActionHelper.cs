/*
 * Wraps a caller's delegate in try/catch/finally so that a failure is logged and replaced by a
 * fallback instead of being thrown. Two families mirror each other: the Debug overloads log
 * through LogHelper.Debug and the Invoke overloads through LogHelper.Error. Each shorter overload
 * forwards to a full one that takes an exception callback, a finally callback and a fallback
 * value. Finally runs a cleanup step but lets exceptions escape, and InvokeException returns the
 * exception instead of throwing it. Timer builds on InvokeException by passing a stopwatch's Stop
 * as the cleanup step, so timing ends whether or not the action throws.
 */
using System.Diagnostics;
using System.Threading;
using DrabeNex.DccCore.Extensions;
using DrabeNex.DccCore.Logs;
using System;
using System.Collections.Generic;
namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// 动作调用器
    /// </summary>
    public sealed class ActionHelper
    {
        /// <summary>
        /// 调试接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Debug(Action action, Action<Exception> exceptionAction, Action finallyAction, string error = "")
        {
            try
            {
                // A null action is skipped rather than raising, so only finallyAction runs and
                // nothing is logged.
                if (action != null) action();
            }
            catch (Exception ex)
            {
                LogHelper.Debug(ex, error);
                // The callback runs after logging; if it throws, that exception leaves the method
                // once finallyAction has run.
                if (exceptionAction != null) exceptionAction(ex);
            }
            finally
            {
                // Runs on success, after a caught failure, and even when exceptionAction throws,
                // so it suits releasing state the action took.
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 调试接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Debug(Action action, Action finallyAction, string error = "")
        {
            // Forwards with no exception callback, so the failure is still logged and swallowed.
            Debug(action, null, finallyAction, error);
        }

        /// <summary>
        /// 调试接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Debug(Action action, Action<Exception> exceptionAction, string error = "")
        {
            Debug(action, exceptionAction, null, error);
        }

        /// <summary>
        /// 调试接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Debug(Action action, string error = "")
        {
            // The failure is logged with the error text and swallowed; nothing tells the caller
            // that the action failed.
            Debug(action, null, null, error);
        }

        /// <summary>
        /// 调试接口(受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        /// <param name="expValue">异常值</param>
        public static T Debug<T>(Func<T> action, Func<Exception, T> exceptionAction, Action finallyAction, T expValue = default(T), string error = "")
        {
            try
            {
                // Unlike the void overloads there is no null check, so a null action throws here
                // and is caught, logged and replaced by the fallback like any other failure.
                return action();
            }
            catch (Exception ex)
            {
                LogHelper.Debug(ex, error);
                // With a Func callback its return value replaces expValue: ex => -1 makes the call
                // return -1 whatever expValue was. Without a callback, expValue is returned.
                return exceptionAction == null ? expValue : exceptionAction(ex);
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 调试接口(受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="expValue">异常值</param>
        public static T Debug<T>(Func<T> action, Func<Exception, T> exceptionAction, T expValue = default(T), string error = "")
        {
            return Debug(action, exceptionAction, null, expValue, error);
        }

        /// <summary>
        /// 调试接口(受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="expValue">异常值</param>
        public static T Debug<T>(Func<T> action, T expValue, string error = "")
        {
            return Debug(action, (Func<Exception, T>)null, null, expValue, error);
        }

        /// <summary>
        /// 调试接口(受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        public static T Debug<T>(Func<T> action, string error = "")
        {
            // The fallback is default(T), which is null for reference types and 0 for numbers, so
            // callers cannot tell a failure from a genuine default result.
            return Debug(action, (Func<Exception, T>)null, null, default(T), error);
        }

        /// <summary>
        /// 调试接口(受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        /// <param name="expValue">异常值</param>
        public static T Debug<T>(Func<T> action, Action finallyAction, T expValue = default(T), string error = "")
        {
            return Debug(action, (Func<Exception, T>)null, finallyAction, expValue, error);
        }

        /// <summary>
        /// 调试接口(受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="expValue">异常值</param>
        public static T Debug<T>(Func<T> action, Action<Exception> exceptionAction, T expValue = default(T), string error = "")
        {
            // Binds to the Action<Exception> form, so the callback only observes the exception and
            // expValue is still returned.
            return Debug(action, exceptionAction, null, expValue, error);
        }

        /// <summary>
        /// 调试接口(受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        /// <param name="expValue">异常值</param>
        public static T Debug<T>(Func<T> action, Action<Exception> exceptionAction, Action finallyAction, T expValue = default(T), string error = "")
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                LogHelper.Debug(ex, error);
                if (exceptionAction != null) exceptionAction(ex);
                // The Action callback cannot change the result, unlike the Func<Exception, T>
                // overload where the callback chooses it.
                return expValue;
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 处理异常不做catch处理(不受调试模式开关控制)
        /// </summary>
        /// <param name="action">动作</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        public static void Finally(Action action, Action finallyAction)
        {
            try
            {
                // There is no catch, so an exception, including one from a null action, reaches
                // the caller after finallyAction runs.
                action();
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 处理异常不做catch处理(不受调试模式开关控制)
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        public static T Finally<T>(Func<T> action, Action finallyAction)
        {
            try
            {
                // The result is returned only if action completes; otherwise its exception
                // propagates once finallyAction has run.
                return action();
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        public static List<T> Invoke<T>(Func<List<T>> action, string error = "")
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                LogHelper.Error(e, error);
                // Any failure yields null rather than an empty list, so callers must check for
                // null before enumerating.
                return null;
            }
        }

        /// <summary>
        /// 容错处理动作接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Invoke(Action action, Action<Exception> exceptionAction, Action finallyAction, string error = "")
        {
            try
            {
                if (action != null) action();
            }
            catch (Exception ex)
            {
                // Same flow as the void Debug overload, except the failure is logged at error
                // level through LogHelper.Error.
                LogHelper.Error(ex, error);
                if (exceptionAction != null) exceptionAction(ex);
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 容错处理动作接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Invoke(Action action, Action finallyAction, string error = "")
        {
            Invoke(action, null, finallyAction, error);
        }

        /// <summary>
        /// 容错处理动作接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Invoke(Action action, Action<Exception> exceptionAction, string error = "")
        {
            Invoke(action, exceptionAction, null, error);
        }

        /// <summary>
        /// 容错处理动作接口
        /// </summary>
        /// <param name="action">动作</param>
        public static void Invoke(Action action, string error = "")
        {
            Invoke(action, null, null, error);
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        /// <param name="expValue">异常值</param>
        public static T Invoke<T>(Func<T> action, Action<Exception> exceptionAction, Action finallyAction, T expValue = default(T), string error = "")
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, error);
                // The callback sees the exception but cannot alter the result; expValue is
                // returned after it.
                if (exceptionAction != null) exceptionAction(ex);
                return expValue;
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        /// <param name="expValue">异常值</param>
        public static T Invoke<T>(Func<T> action, Func<Exception, T> exceptionAction, Action finallyAction, T expValue = default(T), string error = "")
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, error);
                // A Func callback decides the result, for example by returning a cached value;
                // with none, expValue is returned.
                return exceptionAction == null ? expValue : exceptionAction(ex);
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="expValue">异常值</param>
        public static T Invoke<T>(Func<T> action, Func<Exception, T> exceptionAction, T expValue = default(T), string error = "")
        {
            return Invoke(action, exceptionAction, null, expValue, error);
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="expValue">异常值</param>
        public static T Invoke<T>(Func<T> action, T expValue, string error = "")
        {
            return Invoke(action, (Func<Exception, T>)null, null, expValue, error);
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        public static T Invoke<T>(Func<T> action, string error = "")
        {
            // The fallback is default(T), so a failure and a default result look alike to the
            // caller.
            return Invoke(action, (Func<Exception, T>)null, null, default(T), error);
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        /// <param name="expValue">异常值</param>
        public static T Invoke<T>(Func<T> action, Action finallyAction, T expValue = default(T), string error = "")
        {
            // Has no exception callback, so the error log is the only trace of a failure and
            // expValue is returned.
            return Invoke(action, (Func<Exception, T>)null, finallyAction, expValue, error);
        }

        /// <summary>
        /// 容错处理函数接口
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="action">函数</param>
        /// <param name="exceptionAction">异常回调动作</param>
        /// <param name="expValue">异常值</param>
        public static T Invoke<T>(Func<T> action, Action<Exception> exceptionAction, T expValue = default(T), string error = "")
        {
            return Invoke(action, exceptionAction, null, expValue, error);
        }

        /// <summary>
        /// 处理异常不做catch处理(不受调试模式开关控制)
        /// </summary>
        /// <param name="action">动作</param>
        /// <param name="finallyAction">不管异常与否都会执行的动作</param>
        public static Exception InvokeException(Action action, Action finallyAction)
        {
            try
            {
                action();
                // Success is signalled by null, so callers test the returned exception instead of
                // catching one.
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }

        /// <summary>
        /// 异常处理
        /// </summary>
        public static (T, Exception) InvokeException<T>(Func<T> action, Action finallyAction)
        {
            try
            {
                return (action(), null);
            }
            catch (Exception e)
            {
                // On failure the value slot holds default(T), so the exception slot, not the
                // value, shows whether the call worked.
                return (default(T), e);
            }
            finally
            {
                if (finallyAction != null) finallyAction();
            }
        }


        /// <summary>
        /// 计时器
        /// </summary>
        public static (string time, Exception exception) Timer(Action action, Stopwatch sw = null)
        {
            // TimeHelper.StartStopwatch receives the caller's stopwatch, which may be null, and
            // the stopwatch it returns is the one that gets stopped and read below.
            sw = TimeHelper.StartStopwatch(sw);
            // Passing sw.Stop as the finally step stops timing on both success and failure, so
            // Elapsed covers just the action's run and any exception comes back in the tuple
            // instead of being thrown.
            var res = InvokeException(action, sw.Stop);
            return (sw.Elapsed.GetTimeString(), res);
        }


        /// <summary>
        /// 计时器
        /// </summary>
        public static (T, string time, Exception exception) Timer<T>(Func<T> action, Stopwatch sw = null)
        {
            sw = TimeHelper.StartStopwatch(sw);
            // Same pattern with a result: on failure, result is default(T) and e holds the
            // exception.
            var (result, e) = InvokeException(action, sw.Stop);
            return (result, sw.Elapsed.GetTimeString(), e);
        }
    }
}
