/*
 * Reads session tokens made by TokenGenerator: the session comes back only when the signature
 * verifies with the host's public key; a malformed or forged token gives null.
 */
using System.Security.Cryptography;
using System.Text;
using DrabeNex.DccService.Framework.Contracts;
using Microsoft.AspNetCore.WebUtilities;

namespace DrabeNex.DccService.Framework.Authorization.Token
{
    public class TokenValidator
    {
        private readonly TokenHost _host;
        private readonly EncryptionMode _mode;

        public TokenValidator(TokenHost host, EncryptionMode mode)
        {
            _host = host;
            _mode = mode;
        }

        /// <summary>
        /// A null token, or one whose '.' count is not exactly one, returns null before any
        /// decoding. For example, "a.b.c" splits into three parts and gives null.
        /// </summary>
        public Session GetSession(string token)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 2) return null;
            try
            {
                var payload = WebEncoders.Base64UrlDecode(parts[0]);
                using var rsa = RSA.Create();
                // This is the SubjectPublicKeyInfo counterpart of the PKCS#1 private key that
                // TokenGenerator signs with.
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(_host.PublicKey), out _);
                // The hash and padding must match TokenGenerator's, or every token fails here. The
                // check runs before Deserialize, so payload text is parsed only when the signature
                // holds.
                if (!rsa.VerifyData(payload, WebEncoders.Base64UrlDecode(parts[1]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                {
                    return null;
                }
                var session = new Session();
                session.Deserialize(Encoding.UTF8.GetString(payload));
                return session;
            }
            catch (Exception ex) when (ex is FormatException or CryptographicException)
            {
                // Bad Base64Url in the token or a malformed PublicKey both end here as null, the
                // same answer as a forged token. Exceptions of other types propagate.
                return null;
            }
        }
    }
}
