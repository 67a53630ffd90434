using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZalviTo
{
    /// <summary>
    /// Symetricke sifrovani textu (Rijndael), vysledek je v Base64.
    /// Stejny text, klic a vektor daji vzdy stejny vysledek.
    /// </summary>
    public class NLCrypts
    {
        /// <summary>
        /// Inicializacni vektor (libovolny text, prevede se na 16 bajtu).
        /// </summary>
        public string MyVector = string.Empty;

        public NLCrypts()
        {
        }

        // klic = SHA256(key + salt), vektor = MD5(MyVector)
        private Rijndael CreateCipher(string key, string salt)
        {
            Rijndael rij = Rijndael.Create();
            using (SHA256 sha = SHA256.Create())
                rij.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key + salt));
            using (MD5 md5 = MD5.Create())
                rij.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(MyVector ?? string.Empty));
            return rij;
        }

        /// <summary>
        /// Zasifruje text, vraci Base64.
        /// </summary>
        public string Crypt(string text, string key, string salt)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (Rijndael rij = CreateCipher(key, salt))
            using (ICryptoTransform ct = rij.CreateEncryptor())
                return Convert.ToBase64String(ct.TransformFinalBlock(data, 0, data.Length));
        }

        /// <summary>
        /// Desifruje text zasifrovany metodou Crypt se stejnym klicem, solí a vektorem.
        /// </summary>
        public string Decrypt(string text, string key, string salt)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Rijndael rij = CreateCipher(key, salt))
            using (ICryptoTransform ct = rij.CreateDecryptor())
                return Encoding.UTF8.GetString(ct.TransformFinalBlock(data, 0, data.Length));
        }
    } // NLCrypts
} // ZalviTo
