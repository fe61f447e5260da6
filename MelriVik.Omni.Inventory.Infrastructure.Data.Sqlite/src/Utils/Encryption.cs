/*
 * Encrypts and decrypts strings with Triple DES in ECB mode and PKCS7 padding, using a key taken
 * from a fixed constant and carrying ciphertext as Base64. Decrypt reverses Encrypt, so
 * Decrypt(Encrypt(s)) returns s, and because ECB uses no IV, equal inputs always give equal
 * outputs.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Utils
{
    static internal class Encryption
    {
        private const string cryptKey = "PLACEHOLDER_KEY_24_CHARS";

        public static string Encrypt(string text)
        {
            try
            {
                byte[] ByteText = Encoding.UTF8.GetBytes(text);
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();

                // The key's UTF-8 form must be 16 or 24 bytes long, or setting Key throws.
                tdes.Key = UTF8Encoding.UTF8.GetBytes(cryptKey);
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateEncryptor();

                byte[] resultArray = cTransform.TransformFinalBlock(ByteText, 0, ByteText.Length);
                tdes.Clear();

                return Convert.ToBase64String(resultArray, 0, resultArray.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string Decrypt(string text)
        {
            try
            {
                // Text that is not valid Base64 throws FormatException here; valid Base64 produced
                // with another key usually fails at padding removal with a CryptographicException.
                byte[] ByteText = Convert.FromBase64String(text);
                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();

                tdes.Key = UTF8Encoding.UTF8.GetBytes(cryptKey);
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateDecryptor();

                byte[] resultArray = cTransform.TransformFinalBlock(ByteText, 0, ByteText.Length);
                tdes.Clear();

                return Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
            }
            catch (Exception ex) 
            {
                throw ex;
            }
        }
    }
}
