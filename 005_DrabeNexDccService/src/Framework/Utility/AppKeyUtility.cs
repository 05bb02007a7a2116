/*
 * Keys of registered applications: a random AppID of the given length (lower-case letters and
 * digits) and a random 32-character hex security key.
 */
using System.Security.Cryptography;

namespace DrabeNex.DccService.Framework.Utility
{
    public static class AppKeyUtility
    {
        private const string Alphabet = "abcdefghijklmnopqrstuvwxyz0123456789";

        public static string CreateAppID(int length = 8)
        {
            return RandomNumberGenerator.GetString(Alphabet, length);
        }

        public static string CreateAppSecurityKey()
        {
            return Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
        }
    }
}
