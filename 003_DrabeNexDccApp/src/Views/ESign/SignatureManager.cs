/*
 * Writes a handwritten signature image to a JSON file, optionally together with a signature over
 * its bytes made with a certificate, then reads it back and checks it. SaveSignature encodes the
 * bitmap, signs it when a certificate is given, and stores the bytes with the certificate
 * thumbprint. VerifySignature later looks up that thumbprint in the personal certificate stores
 * and checks the stored signature against the stored image bytes. The lookup helpers all normalize
 * the thumbprint the same way and search CurrentUser before LocalMachine.
 */
using DrabeNex.DccCore.Utility;
using System.Drawing;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Serialization;

namespace DrabeNex.DccApp.Views.ESign
{
    public class SignatureManager
    {
        /// <summary>
        /// 保存签名到文件
        /// </summary>
        public static SignatureDocument SaveSignature(Bitmap signature, string filePath,
            X509Certificate2 certificate = null)
        {
            // 将签名转换为字节数组
            ImageConverter converter = new System.Drawing.ImageConverter();
            // These encoded bytes are exactly what gets signed and later verified, so re-encoding
            // the image after saving would make verification fail.
            byte[] imageData = (byte[])converter.ConvertTo(signature, typeof(byte[]));

            // If the conversion produces nothing, the method returns null and no file is written.
            if (imageData == null)
                return null;


            // 如果提供了证书，添加数字签名
            byte[] digitalSignature = null;

            // Without a certificate the document is still saved, but it is unsigned.
            if (certificate != null)
                digitalSignature = DigitalSignature.SignData(imageData, certificate);


            // An unsigned document gets an empty array and an empty thumbprint rather than nulls,
            // and VerifySignature returns false for that empty array. SigningTime is in local
            // time.
            var signatureDoc = new SignatureDocument
            {
                ImageData = imageData,
                DigitalSignature = digitalSignature ?? Array.Empty<byte>(),
                SigningTime = DateTime.Now,
                CertificateThumbprint = certificate?.Thumbprint ?? ""
            };

            // 序列化并保存
            string json = signatureDoc.ToJson();
            // Overwrites any file already at filePath.
            File.WriteAllText(filePath, json);

            return signatureDoc;
        }

        /// <summary>
        /// 从文件加载签名
        /// </summary>
        public static SignatureDocument LoadSignature(string filePath)
        {
            // File.ReadAllText throws if the path does not exist. The JSON text is then turned
            // back into a SignatureDocument by the ToObject helper.
            string json = File.ReadAllText(filePath);
            return json.ToObject<SignatureDocument>();
        }

        /// <summary>
        /// 验证签名完整性
        /// </summary>
        public static bool VerifySignature(SignatureDocument document)
        {
            // 如果没有数字签名，返回 false
            if (document.DigitalSignature == null || document.DigitalSignature.Length == 0)
                return false;


            // 查找证书
            X509Certificate2 cert;
            try
            {
                cert = GetCertificateByThumbprint(document.CertificateThumbprint);
            }
            catch (Exception)
            {
                return false;
            }

            // GetCertificateByThumbprint throws instead of returning null when the thumbprint is
            // blank or nothing matches. Those cases are caught above and make this method return
            // false.
            if (cert == null)
                return false;

            // Checks the stored signature against the stored image bytes using the certificate
            // found by thumbprint. With validOnly left true, the lookup returns only certificates
            // that pass chain validation.
            return DigitalSignature.VerifyData(
                document.ImageData,
                document.DigitalSignature,
                cert);
        }


        /// <summary>
        /// 根据证书指纹获取证书
        /// </summary>
        /// <param name="thumbprint">证书指纹</param>
        /// <param name="validOnly">是否只返回有效的证书</param>
        /// <returns>找到的证书，未找到则抛出异常</returns>
        public static X509Certificate2 GetCertificateByThumbprint(string thumbprint, bool validOnly = true)
        {
            // After this check, the thumbprint is trimmed, upper-cased and stripped of spaces and
            // zero-width spaces. For example, " ab 12 " becomes "AB12" before the search.
            if (string.IsNullOrWhiteSpace(thumbprint))
                throw new ArgumentException("证书指纹不能为空", nameof(thumbprint));

            // 去除可能的空格和特殊字符，并转换为大写
            thumbprint = thumbprint.Trim().ToUpperInvariant().Replace(" ", "").Replace("\u200b", "");

            // Declared outside the try so the finally block can close whichever store is open when
            // a result or exception leaves the method.
            X509Store store = null;
            try
            {
                // 先尝试 CurrentUser 存储
                store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // OpenExistingOnly opens the store without creating it, so a store that does not
                // exist makes Open throw.
                store.Open(OpenFlags.OpenExistingOnly);

                // 查找证书
                X509Certificate2Collection certificates = store.Certificates.Find(
                    X509FindType.FindByThumbprint,
                    thumbprint,
                    validOnly);

                // 如果在 CurrentUser 中没找到，再尝试 LocalMachine 存储
                if (certificates.Count == 0)
                {
                    // The CurrentUser store is closed here before the variable is reassigned,
                    // because the finally block only sees the last store assigned.
                    store.Close();

                    store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                    store.Open(OpenFlags.OpenExistingOnly);

                    certificates = store.Certificates.Find(
                        X509FindType.FindByThumbprint,
                        thumbprint,
                        validOnly);
                }

                // 如果找到证书，返回第一个
                if (certificates.Count > 0)
                    return certificates[0];

                // 未找到证书，抛出异常
                throw new Exception($"未找到指纹为 '{thumbprint}' 的证书");
            }
            finally
            {
                store?.Close();
            }
        }

        /// <summary>
        /// 强制从指定存储位置获取证书
        /// </summary>
        /// <param name="thumbprint">证书指纹</param>
        /// <param name="storeLocation">存储位置</param>
        /// <param name="validOnly">是否只返回有效的证书</param>
        /// <returns>找到的证书</returns>
        public static X509Certificate2 GetCertificateByThumbprint(string thumbprint,
            StoreLocation storeLocation,
            bool validOnly = true)
        {
            if (string.IsNullOrWhiteSpace(thumbprint))
                throw new ArgumentException("证书指纹不能为空", nameof(thumbprint));

            // 规范化指纹字符串
            thumbprint = thumbprint.Trim().ToUpperInvariant().Replace(" ", "").Replace("\u200b", "");

            X509Store store = null;
            try
            {
                // Searches only the given location, with no fallback to the other one.
                store = new X509Store(StoreName.My, storeLocation);
                store.Open(OpenFlags.OpenExistingOnly);

                X509Certificate2Collection certificates = store.Certificates.Find(
                    X509FindType.FindByThumbprint,
                    thumbprint,
                    validOnly);

                if (certificates.Count > 0)
                    return certificates[0];

                throw new Exception($"在 {storeLocation} 存储中未找到指纹为 '{thumbprint}' 的证书");
            }
            finally
            {
                store?.Close();
            }
        }

        /// <summary>
        /// 尝试从所有存储位置查找证书（CurrentUser 优先，然后是 LocalMachine）
        /// </summary>
        public static X509Certificate2 FindCertificateAnywhere(string thumbprint, bool validOnly = true)
        {
            // 先尝试 CurrentUser
            try
            {
                // Any exception from the CurrentUser lookup, including the ArgumentException for a
                // blank thumbprint, leads to the LocalMachine attempt.
                return GetCertificateByThumbprint(thumbprint, StoreLocation.CurrentUser, validOnly);
            }
            catch
            {
                // CurrentUser 中没找到，尝试 LocalMachine
                try
                {
                    return GetCertificateByThumbprint(thumbprint, StoreLocation.LocalMachine, validOnly);
                }
                catch
                {
                    // A second failure becomes one generic exception. Its message shows the
                    // thumbprint as passed in, not the normalized form.
                    throw new Exception($"在任何证书存储中均未找到指纹为 '{thumbprint}' 的证书");
                }
            }
        }
    }
}
