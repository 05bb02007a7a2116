/*
 * Digests used in request signatures.
 */
namespace DrabeNex.DccService.Framework.Utility
{
    public static class SecurityUtility
    {
        public static string ToMD5(string value)
        {
            return value.ToMD5();
        }
    }
}
