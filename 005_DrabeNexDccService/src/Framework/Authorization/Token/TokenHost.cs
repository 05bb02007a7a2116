/*
 * The token issuer's identity, kept in the trust file: its RSA key pair (Base64 DER: PKCS#1 private
 * key, SubjectPublicKeyInfo public key), state and times (seconds since 1970).
 */
namespace DrabeNex.DccService.Framework.Authorization.Token
{
    public class TokenHost
    {
        public string Host { get; set; } = "";
        public string PrivateKey { get; set; } = "";
        public string PublicKey { get; set; } = "";
        public HostState State { get; set; }
        public int AddTime { get; set; }
        public int UpdateTime { get; set; }
    }
}
