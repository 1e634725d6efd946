// Stand-in for the USecurity AES helper: AES-CBC-PKCS7, key and IV derived from the password, base64 text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.USecurity
{
    public static class AES
    {
        static Aes Create(string password)
        {
            var aes = Aes.Create();
            byte[] pw = Encoding.UTF8.GetBytes(password);
            aes.Key = SHA256.HashData(pw);
            aes.IV = MD5.HashData(pw);
            return aes;
        }

        public static string Encrypt(string plainText, string password)
        {
            using (var aes = Create(password))
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV));
        }

        public static string Decrypt(string cipherText, string password)
        {
            using (var aes = Create(password))
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText), aes.IV));
        }
    }
}
