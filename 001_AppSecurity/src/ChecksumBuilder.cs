using System;
using System.Security.Cryptography;

namespace App.Security
{
    /// <summary>
    /// The record's key bytes (LicenseData.KeyStore) and the checksums made from them. A new
    /// builder holds no key bytes; it gets them only from a stored record through Update. Nothing
    /// here makes a key.
    /// </summary>
    internal sealed class ChecksumBuilder
    {
        private byte[] keyBytes = new byte[0];
        // The algorithm of the last ComputeHash, or null before the first one.
        private HashAlgorithm algorithm;

        internal HashAlgorithm KeyAlgorithm
        {
            get { return algorithm; }
        }

        // The held bytes themselves, not a copy.
        internal byte[] ExportKey()
        {
            return keyBytes;
        }

        /// <summary>
        /// Replaces the key bytes with those of the text BuildNode writes: three characters a
        /// byte, in order. A null text or a slice that is not a byte throws.
        /// </summary>
        public void Update(string text)
        {
            byte[] bytes = new byte[text.Length / 3];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(text.Substring(i * 3, 3));
            }
            keyBytes = bytes;
        }

        /// <summary>
        /// The SHA-256 hash of the key bytes. Each call takes a new algorithm, so one cleared by
        /// ClearKeyAlgorithm is never used again.
        /// </summary>
        public byte[] ComputeHash()
        {
            algorithm = SHA256.Create();
            return algorithm.ComputeHash(keyBytes);
        }

        /// <summary>
        /// A fresh random value on every call.
        /// </summary>
        public byte[] CreateRandomBytes()
        {
            byte[] value = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(value);
            }
            return value;
        }
    }
}
