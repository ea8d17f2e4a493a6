/*
 * Encrypts and decrypts strings and byte data with Rijndael, using a key and IV derived once from
 * a password, and hashes passwords with SHA-256 plus a salt. Strings travel as Base64 of the
 * cipher bytes, while binary data stays raw. Key and IV are fixed per instance, so any two
 * instances built from the same password read each other's output. A stored password hash is the
 * hash text followed by the salt text, and ComparePassword splits it apart again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class CryptographyHelper : ICryptographyHelper
    {
        private readonly RijndaelManaged rijndaelManaged;

        public CryptographyHelper(string cryptPasswd = null)
        {
            var passwordSalt = Encoding.ASCII.GetBytes("<PASSWORD_SALT>");
            var key = new Rfc2898DeriveBytes(cryptPasswd ?? "<DEFAULT_CRYPT_PASSWORD>", passwordSalt);

            // Successive GetBytes calls continue one derivation stream, so Key gets the first 32
            // derived bytes and IV the next 16. A null password falls back to the built-in
            // default.
            rijndaelManaged = new RijndaelManaged
            {
                Key = key.GetBytes(256 / 8),
                IV = key.GetBytes(128 / 8)
            };
        }

        public string EncryptString(string stringToEncryp)
        {
            if (string.IsNullOrEmpty(stringToEncryp))
            {
                return string.Empty;
            }

            var encryptorTransform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);
            var memStream = new MemoryStream();

            // The writer is disposed before ToArray so the CryptoStream flushes its final padded
            // block. For example, the UTF-8 text "abc" becomes one 16-byte block, which is 24
            // Base64 characters.
            using (var cryptoCs = new CryptoStream(memStream, encryptorTransform, CryptoStreamMode.Write))
            using (var sWriter = new StreamWriter(cryptoCs))
            {
                sWriter.Write(stringToEncryp);
            }

            return Convert.ToBase64String(memStream.ToArray());
        }

        public byte[] EncryptBinaryData(byte[] dataToEncrypt)
        {
            // Empty input returns an empty array instead of a lone padding block. The byte-array
            // DecryptBinaryData mirrors this, so empty data round-trips to empty.
            if (dataToEncrypt.IsEmpty())
            {
                return new byte[] { };
            }

            var encryptorTransform = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);
            var memStream = new MemoryStream();

            using (var cryptoCs = new CryptoStream(memStream, encryptorTransform, CryptoStreamMode.Write))
            {
                cryptoCs.Write(dataToEncrypt, 0, dataToEncrypt.Length);
            }

            return memStream.ToArray();
        }

        public byte[] DecryptBinaryData(byte[] encryptedData)
        {
            if (encryptedData.IsEmpty())
            {
                return new byte[] { };
            }

            var decryptorTransform = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);

            using (var memStream = new MemoryStream(encryptedData))
            using (var cryptoCs = new CryptoStream(memStream, decryptorTransform, CryptoStreamMode.Read))
            using (var decodeStream = new MemoryStream())
            {
                cryptoCs.CopyTo(decodeStream);
                return decodeStream.ToArray();
            }
        }

        /// <summary>
        /// Reads encrypted from its current position to its end and appends the plaintext at
        /// target's current position without rewinding it. Callers must reset target.Position
        /// before reading. Neither stream is disposed, and there is no empty-input shortcut.
        /// </summary>
        public void DecryptBinaryData(Stream encrypted, MemoryStream target)
        {
            var decryptorTransform = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);

            using (var tempStream = new MemoryStream())
            {
                encrypted.CopyTo(tempStream);
                tempStream.Position = 0;

                using (var cryptoCs = new CryptoStream(tempStream, decryptorTransform, CryptoStreamMode.Read))
                {
                    cryptoCs.CopyTo(target);
                }
            }
        }

        public string DecryptString(string encrypedString)
        {
            if (string.IsNullOrEmpty(encrypedString))
            {
                return string.Empty;
            }

            var decryptorTransform = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);
            string result;

            // Invalid Base64 throws FormatException. Cipher text made with another key usually
            // fails the padding check with CryptographicException.
            using (var memStream = new MemoryStream(Convert.FromBase64String(encrypedString)))
            using (var cryptoCs = new CryptoStream(memStream, decryptorTransform, CryptoStreamMode.Read))
            using (var sReader = new StreamReader(cryptoCs))
            {
                result = sReader.ReadToEnd();
            }

            return result;
        }

        /// <summary>
        /// Passwords have to/should always be stored in a hashed form.
        /// HashPassword is the right method for generating a random salt and
        /// hashing the given password!
        /// </summary>
        /// <param name="password">shall be only shortly in the memory</param>
        /// <param name="fixedSalt">provide, if a specified salt should be used</param>
        public string HashPassword(string password, string fixedSalt = null)
        {
            // using a salt allows to use the same password several times, resulting in different hashes 
            var saltValue = fixedSalt ?? CreateSaltValue();

            // calculate hash over the password and the salt
            var passwordBytes = Encoding.UTF8.GetBytes(password + saltValue);
            // SHA-256 yields 32 bytes, which is 44 Base64 characters ending in one '=', so
            // trimming leaves exactly 43 characters.
            var hashAsBase64String = Convert.ToBase64String(SHA256.Create().ComputeHash(passwordBytes)).TrimEnd('=');

            return hashAsBase64String + saltValue;
        }

        public bool ComparePassword(string encrypted, string decrypted)
        {
            // The first 43 characters are the hash and the rest is the salt, so the input is
            // rehashed with that salt and compared ordinally. A string shorter than 43 characters
            // returns false, and null throws.
            return (encrypted.Length >= 43) && HashPassword(decrypted, encrypted.Substring(43)).Equals(encrypted);
        }

        // helper method for creating random salt values
        private string CreateSaltValue()
        {
            // 16 random bytes give 24 Base64 characters ending in "==", trimmed to 22, so a
            // default stored hash is 43 + 22 = 65 characters.
            var randomBytes = new byte[16];
            RandomNumberGenerator.Create().GetBytes(randomBytes);
            return Convert.ToBase64String(randomBytes).TrimEnd('=');
        }
    }
}
