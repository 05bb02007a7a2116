/*
 * Process-wide increasing numbers, used as session client ids.
 */
namespace DrabeNex.DccService.Framework.Authorization
{
    public static class GlobalIndexGenerator
    {
        private static int _index;

        public static bool TryGetNext(out int index)
        {
            index = Interlocked.Increment(ref _index);
            return true;
        }
    }
}
