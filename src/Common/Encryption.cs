using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public class Encryption
    {
        /// <summary>
        /// One-way encoding of a password text (SHA-256, Base64). The same text always gives the
        /// same result, so a stored value is checked by encoding the given text again.
        /// </summary>
        public static string Encrypt(string text)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }
    }
}
