// Stands in for the MHLab P.A.T.C.H. library: text encryption of the version file.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MHLab.PATCH.Utilities
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) with a key derived from the password. The output is base64 of the
    /// random IV followed by the cipher text.
    /// </summary>
    public static class Rijndael
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("MHLab.PATCH.Rijndael.Salt");
        private const int Iterations = 10000;
        private const int KeySize = 32;

        public static string Encrypt(string text, string password)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = DeriveKey(password);
                aes.GenerateIV();

                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
                        crypto.Write(plain, 0, plain.Length);
                        crypto.FlushFinalBlock();
                        return Convert.ToBase64String(output.ToArray());
                    }
                }
            }
        }

        public static string Decrypt(string text, string password)
        {
            var data = Convert.FromBase64String(text.Trim());

            using (var aes = Aes.Create())
            {
                var iv = new byte[aes.BlockSize / 8];
                if (data.Length < iv.Length)
                {
                    throw new CryptographicException("The encrypted text is too short.");
                }
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                aes.Key = DeriveKey(password);
                aes.IV = iv;

                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static byte[] DeriveKey(string password)
        {
            using (var derive = new Rfc2898DeriveBytes(password ?? string.Empty, Salt, Iterations))
            {
                return derive.GetBytes(KeySize);
            }
        }
    }
}
