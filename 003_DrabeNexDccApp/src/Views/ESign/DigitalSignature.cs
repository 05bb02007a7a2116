/*
 * Signs and verifies data with a certificate's RSA keys, using SHA-256 and PKCS#1 padding on both
 * sides, and finds a certificate in the current user's personal store.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace DrabeNex.DccApp.Views.ESign;

public class DigitalSignature
{
    public static byte[] SignData(byte[] data, X509Certificate2 certificate)
    {
        // This is null when the certificate holds no RSA private key, and the check below turns
        // that into an exception.
        using (RSA rsa = certificate.GetRSAPrivateKey())
        {
            if (rsa == null)
            {
                throw new Exception("无效的证书或没有私钥");
            }
            return rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
    public static bool VerifyData(byte[] data, byte[] signature, X509Certificate2 certificate)
    {
        using (RSA rsa = certificate.GetRSAPublicKey())
        {
            if (rsa == null)
            {
                throw new Exception("无效的证书");
            }
            // The hash and padding must match those in SignData, or a genuine signature verifies
            // as false.
            return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }

    public static X509Certificate2 GetCertificateFromStore(string certName)
    {
        X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        try
        {
            store.Open(OpenFlags.ReadOnly);
            // Keeps certificates valid at the current local time, then those whose subject
            // contains certName; false skips chain validation.
            var timevalidCollection = store.Certificates
                .Find(X509FindType.FindByTimeValid, DateTime.Now, false)
                .Find(X509FindType.FindBySubjectName, certName, false);

            // When several certificates match, the first is returned; when none match, null is
            // returned.
            return timevalidCollection.Count > 0 ? timevalidCollection[0] : null;
        }
        finally
        {
            store.Close();
        }
    }
}
