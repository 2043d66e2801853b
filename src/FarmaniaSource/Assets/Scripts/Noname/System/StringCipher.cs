/*
 * Encrypt packs a fresh salt, an IV and the AES-CBC ciphertext into one Base64 string. Decrypt
 * reads the salt back and derives the same key with PBKDF2-SHA256 over 1000 iterations. It then
 * takes the next block-size bytes as the IV and decrypts the rest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EncryptStringSample
{
    // Passphrase encryption of the local save (AES, key derived from the passphrase with a random salt) and request signing.
    public static class StringCipher
    {
        private const int SaltSize = 16;
        private const int Iterations = 1000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            var salt = new byte[SaltSize];
            RandomNumberGenerator.Fill(salt);
            using (var aes = CreateAes(passPhrase, salt))
            {
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(plainText);
                var cipher = aes.EncryptCbc(plain, aes.IV);
                // Layout: salt in bytes 0-15, IV in 16-31 for AES's 16-byte block, ciphertext from
                // byte 32.
                var result = new byte[SaltSize + aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(salt, 0, result, 0, SaltSize);
                Buffer.BlockCopy(aes.IV, 0, result, SaltSize, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, result, SaltSize + aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            var data = Convert.FromBase64String(cipherText);
            var salt = new byte[SaltSize];
            // Data shorter than the salt and IV makes these copies throw.
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            using (var aes = CreateAes(passPhrase, salt))
            {
                // BlockSize is in bits, 128 for AES, so the IV is 16 bytes.
                var iv = new byte[aes.BlockSize / 8];
                Buffer.BlockCopy(data, SaltSize, iv, 0, iv.Length);
                var offset = SaltSize + iv.Length;
                return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, offset, data.Length - offset), iv));
            }
        }

        // Hex HMAC-SHA256 of a request body, sent as X-Signature.
        public static string ComputeHmac(byte[] data, byte[] key)
        {
            using (var hmac = new HMACSHA256(key))
            {
                // BitConverter gives dash-separated pairs; dropping the dashes and lowering the
                // case yields 64 hex characters for the 32-byte hash.
                return BitConverter.ToString(hmac.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            var aes = Aes.Create();
            // 32 bytes gives an AES-256 key, and the same passphrase and salt always give the same
            // key.
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, Iterations, HashAlgorithmName.SHA256, 32);
            return aes;
        }
    }
}
