/*
 * Issues session tokens: the serialized session, Base64Url-encoded, then "." and its RSA SHA-256
 * signature made with the host's private key.
 */
using System.Security.Cryptography;
using System.Text;
using DrabeNex.DccService.Framework.Contracts;
using Microsoft.AspNetCore.WebUtilities;

namespace DrabeNex.DccService.Framework.Authorization.Token
{
    public class TokenGenerator
    {
        private readonly TokenHost _host;
        private readonly EncryptionMode _mode;

        public TokenGenerator(TokenHost host, EncryptionMode mode)
        {
            _host = host;
            _mode = mode;
        }

        /// <summary>
        /// The payload is the UTF-8 text of session.Serialize() and is signed with SHA-256 and
        /// PKCS#1 v1.5 padding. Both parts are Base64Url-encoded, and that alphabet has no '.', so
        /// the joined token holds exactly one '.'. TokenValidator relies on that single separator.
        /// </summary>
        public string GetToken(Session session)
        {
            var payload = Encoding.UTF8.GetBytes(session.Serialize());
            using var rsa = RSA.Create();
            // The key is parsed again on every call. Non-Base64 text throws FormatException and
            // bytes that are not PKCS#1 DER throw CryptographicException. Neither exception is
            // caught here.
            rsa.ImportRSAPrivateKey(Convert.FromBase64String(_host.PrivateKey), out _);
            var signature = rsa.SignData(payload, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return WebEncoders.Base64UrlEncode(payload) + "." + WebEncoders.Base64UrlEncode(signature);
        }
    }
}
