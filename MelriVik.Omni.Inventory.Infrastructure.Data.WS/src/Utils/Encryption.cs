using System;
using System.Security.Cryptography;
using System.Text;

namespace MelriVik.Omni.Inventory.Core.Domain.Utils
{
    /// <summary>
    /// Checks the licence that device registration returns. A licence is the Base64 text of a
    /// 16-byte salt followed by the SHA-256 hash of that salt and the UTF-8 device id. The back
    /// office issues it; nothing here makes one.
    /// </summary>
    static internal class Encryption
    {
        private const int SaltLength = 16;
        private const int HashLength = 32;

        /// <summary>
        /// True when the hash was made from this text, false when it is a well-formed hash of
        /// other text. A hash that is not Base64, or not as long as a salt and a hash, throws a
        /// FormatException.
        /// </summary>
        public static bool VerifyHash(string plain, string hash)
        {
            byte[] stored = Convert.FromBase64String(hash);
            if (stored.Length != SaltLength + HashLength)
                throw new FormatException("The licence is not a salted SHA-256 hash.");

            byte[] text = Encoding.UTF8.GetBytes(plain);
            byte[] salted = new byte[SaltLength + text.Length];
            Buffer.BlockCopy(stored, 0, salted, 0, SaltLength);
            Buffer.BlockCopy(text, 0, salted, SaltLength, text.Length);

            byte[] computed = SHA256.HashData(salted);
            return CryptographicOperations.FixedTimeEquals(computed, new ReadOnlySpan<byte>(stored, SaltLength, HashLength));
        }
    }
}
