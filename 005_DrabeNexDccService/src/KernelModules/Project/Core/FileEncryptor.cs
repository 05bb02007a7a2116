/*
 * Encrypts and decrypts whole files with AES, using one key fixed at construction. EncryptFile
 * writes a fresh random 16-byte IV at the start of the output, then the ciphertext. DecryptFile
 * reads those first 16 bytes back as the IV before decrypting the rest, so each method only works
 * with the other's file layout.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DrabeNex.DccService.KernelModules.Project.Core
{
    public class FileEncryptor
    {
        private readonly byte[] encryptKey;
        public FileEncryptor(string key)
        {
            // The key is the UTF-8 bytes of the string, and AES accepts only 16, 24 or 32 bytes. A
            // 32-character ASCII key gives a 256-bit key; any other byte length makes the Key
            // assignment throw.
            encryptKey = Encoding.UTF8.GetBytes(key);
        }

        public void EncryptFile(string inputFile, string outputFile)
        {
            // FileMode.Create creates or truncates the output before any work starts, so a failure
            // partway through leaves a partial output file.
            using (FileStream inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
            using (FileStream outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            using (Aes aes = Aes.Create() ?? throw new InvalidOperationException("Unable to create AES instance."))
            {
                byte[] eks = new byte[32];
                eks = this.encryptKey;
                aes.Key = eks;
                byte[] iv = new byte[16];

                // Use a cryptographically secure RNG for generating the IV
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(iv);
                }

                aes.IV = iv;

                // Write IV to the output stream
                outputStream.Write(iv, 0, iv.Length);

                // Encrypt file content
                using (CryptoStream cryptoStream = new CryptoStream(outputStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Closing the CryptoStream at the end of this block writes the final padded
                    // block. The IV was written to outputStream directly beforehand, so it stays
                    // unencrypted at the front of the file.
                    byte[] buffer = new byte[4096];
                    int bytesRead;
                    while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        cryptoStream.Write(buffer, 0, bytesRead);
                    }
                }
            }
        }

        public void DecryptFile(string inputFile, string outputFile)
        {
            using (FileStream inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
            using (FileStream outputStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            using (Aes aes = Aes.Create() ?? throw new InvalidOperationException("Unable to create AES instance."))
            {
                aes.Key = encryptKey;

                // Read the IV from the input stream
                byte[] iv = new byte[16];
                inputStream.Read(iv, 0, iv.Length);
                aes.IV = iv;

                // Decrypt file content
                using (CryptoStream cryptoStream = new CryptoStream(inputStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    cryptoStream.CopyTo(outputStream);
                }
            }
        }

    }
}
