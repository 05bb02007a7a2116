/*
 * RSA key pairs as Base64 DER: the PKCS#1 private key and the SubjectPublicKeyInfo public key.
 */
using System.Security.Cryptography;

namespace DrabeNex.DccService.Framework.Utility
{
    public static class RSAUtitlity
    {
        public static (string, string) GenRSAKeyPair(int bits)
        {
            using var rsa = RSA.Create(bits);
            return (Convert.ToBase64String(rsa.ExportRSAPrivateKey()), Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo()));
        }
    }
}
