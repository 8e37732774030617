/*
 * Encrypts strings, or objects serialised to JSON, with Rijndael under a key and IV derived from a
 * password and seed, returning bytes or Base64; Decrypt reverses the process. Encrypt and Decrypt
 * derive the key material the same way, so both must get the same password and seed, and the same
 * input always gives the same output.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace RaldaVio.Core.Helpers
{
    public static class CryptoHelper
    {
        /// <summary>
        /// Returns the 16-byte MD5 digest of the UTF-8 input, which serves here as the PBKDF2 salt.
        /// </summary>
        public static byte[] CreateMD5Hash(string input)
        {
            using (MD5 hash = MD5.Create())
            {
                byte[] buffer = Encoding.UTF8.GetBytes(input);
                return hash.ComputeHash(buffer);
            }
        }

        public static string EncryptString(object objectToEncrypt, string password, string seedKey)
        {
            return EncryptString(JsonConvert.SerializeObject(objectToEncrypt), password, seedKey);
        }

        public static string EncryptString(string stringToEncrypt, string password, string seedKey)
        {
            return System.Convert.ToBase64String(Encrypt(stringToEncrypt, password, seedKey));
        }

        public static byte[] Encrypt(object objectToEncrypt, string password, string seedKey)
        {
            return Encrypt(JsonConvert.SerializeObject(objectToEncrypt), password, seedKey);
        }

        public static byte[] Encrypt(string stringToEncrypt, string password, string seedKey)
        {
            // Rfc2898DeriveBytes is PBKDF2. The 32-byte key and the 16-byte IV come from
            // successive GetBytes calls on one instance, so the order must match the order in
            // Decrypt.
            Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(password, CreateMD5Hash(seedKey));
            byte[] key = rdb.GetBytes(32);
            byte[] iv = rdb.GetBytes(16);

            // By default Rijndael.Create uses a 128-bit block with CBC and PKCS7 padding, which
            // fits the 16-byte IV.
            using (Rijndael rijndaelCipher = Rijndael.Create())
            {
                rijndaelCipher.Key = key;
                rijndaelCipher.IV = iv;

                var encryptor = rijndaelCipher.CreateEncryptor(rijndaelCipher.Key, rijndaelCipher.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    // The writer and the crypto stream are disposed before ToArray, which flushes
                    // the final padded block. Reading the buffer inside that scope would lose that
                    // block.
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(stringToEncrypt);
                    }

                    return msEncrypt.ToArray();
                }
            }
        }

        public static T Decrypt<T>(string stringToDecrypt, string password, string seedKey)
        {
            return JsonConvert.DeserializeObject<T>(Decrypt(stringToDecrypt, password, seedKey));
        }

        public static string Decrypt(string stringToDecrypt, string password, string seedKey)
        {
            return Decrypt(System.Convert.FromBase64String(stringToDecrypt), password, seedKey);
        }

        /// <summary>
        /// Expects exactly the bytes Encrypt produced. A wrong password or seed usually fails with
        /// a padding error from the crypto stream.
        /// </summary>
        public static string Decrypt(byte[] bytesToDecrypt, string password, string seedKey)
        {
            Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(password, CreateMD5Hash(seedKey));
            byte[] key = rdb.GetBytes(32);
            byte[] iv = rdb.GetBytes(16);

            using (Rijndael rijndaelCipher = Rijndael.Create())
            {
                rijndaelCipher.Key = key;
                rijndaelCipher.IV = iv;

                var decryptor = rijndaelCipher.CreateDecryptor(rijndaelCipher.Key, rijndaelCipher.IV);

                using (MemoryStream msDecrypt = new MemoryStream(bytesToDecrypt))
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                {
                    return srDecrypt.ReadToEnd();
                }
            }
        }
    }
}
