// Stand-in for the maker's Encryption.Keys library: only the member the library calls.
// Text is Base64 of AES-256-CBC (PKCS7); the key is SHA-256 of the size's decimal digits, the IV 16 zero bytes.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption.Keys
{
    public class Key
    {
        public string Decryption(int size, string text)
        {
            try
            {
                byte[] cipher = Convert.FromBase64String(text);
                using (SHA256 sha = SHA256.Create())
                using (Aes aes = Aes.Create())
                {
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(size.ToString()));
                    aes.IV = new byte[16];
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform dec = aes.CreateDecryptor())
                    {
                        return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
