/*
 * Runs an action or a function under a stopwatch and logs the elapsed time at debug level, passing
 * the message to the GetTimeString extension. The stopwatch is stopped and the time logged in a
 * finally block, so the time is recorded even when the code throws, and the exception still
 * reaches the caller.
 */
using DrabeNex.DccShare.Extensions;
using DrabeNex.DccShare.Logs;
using System.Diagnostics;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// 时间和日期的工具的静态类
    /// </summary>
    public class TimeHelper
    {
        /// <summary>
        /// 在调试模式下执行一个Action，并报告它所花费的时间。
        /// </summary>
        /// <param name="action">需要执行的Action实例</param>
        /// <param name="message">测试的消息</param>
        public static void Debug(Action action,
            string message = "耗时：")
        {
            var sw = StartStopwatch();
            try
            {
                action();
            }
            finally
            {
                sw.Stop();
                LogHelper.Debug(sw.Elapsed.GetTimeString(message));
            }
        }

        /// <summary>
        /// 在调试模式下执行一个Func，并报告它所花费的时间。
        /// </summary>
        /// <typeparam name="T">返回结果的类型</typeparam>
        /// <param name="action">需要执行的Func实例</param>
        /// <param name="message">测试的消息</param>
        public static T Debug<T>(Func<T> action,
            string message = "耗时：")
        {
            var sw = StartStopwatch();
            try
            {
                // The result is returned after the finally block has logged the time.
                return action();
            }
            finally
            {
                sw.Stop();
                LogHelper.Debug(sw.Elapsed.GetTimeString(message));
            }
        }
        /// <summary>
        /// 开始一个新的调时器，或者重置并继续使用一个旧的。
        /// <para>如果sw为空，则新建一个Stopwatch计时器实例开始计时</para>
        /// <para>否则重置并开始计时</para>
        /// </summary>
        /// <param name="sw">Stopwatch计时器实例</param>
        public static Stopwatch StartStopwatch(Stopwatch? sw = null)
        {
            // A null argument yields a new running stopwatch. Otherwise the given one is zeroed
            // and started again, and its earlier time is discarded.
            if (sw == null)
            {
                sw = new Stopwatch();
                sw.Start();
            }
            else
            {
                sw.Reset();
                sw.Restart();
            }

            return sw;
        }
    }
}
