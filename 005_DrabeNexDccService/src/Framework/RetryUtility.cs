/*
 * Runs an action until it succeeds, at most the given number of times, waiting the interval after
 * each failure of type TException; the last failure is rethrown.
 */
namespace DrabeNex.DccService.Framework
{
    public class RetryUtility<TException> where TException : Exception
    {
        public void Execute(Action action, TimeSpan interval, int times)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (TException) when (attempt < times)
                {
                    Thread.Sleep(interval);
                }
            }
        }
    }
}
