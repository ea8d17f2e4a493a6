/*
 * Encrypts and decrypts strings and binary data, and hashes and compares passwords, with an
 * optional fixed salt for hashing.
 */
using System.IO;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface ICryptographyHelper
    {
        string EncryptString(string stringToEncryp);
        string DecryptString(string encrypedString);
        string HashPassword(string password, string fixedSalt = null);
        bool ComparePassword(string encrypted, string decrypted);
        byte[] EncryptBinaryData(byte[] dataToEncrypt);
        byte[] DecryptBinaryData(byte[] encryptedData);
        /// <summary>
        /// This overload writes the decrypted bytes into the caller's target MemoryStream instead
        /// of returning an array.
        /// </summary>
        void DecryptBinaryData(Stream memoryStreamDecrypt, MemoryStream target);
    }
}
