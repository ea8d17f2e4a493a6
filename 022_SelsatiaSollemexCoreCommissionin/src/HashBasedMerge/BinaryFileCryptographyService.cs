using System;
using System.Net;
using System.Security;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <summary>
    /// Service that provides functions to encrypt and decrypt secured binary parts
    /// </summary>
    public class BinaryFileCryptographyService : IBinaryFileCryptographyService
    {
        private readonly Func<string, ICryptographyHelper> cryptographyHelperCreator;

        /// <summary>
        /// Constructor of the <see cref="BinaryFileCryptographyService"/> class.
        /// </summary>
        /// <param name="cryptographyHelper">The reference to the cryptography helper</param>
        public BinaryFileCryptographyService(Func<string, ICryptographyHelper> cryptographyHelper)
        {
            cryptographyHelperCreator = cryptographyHelper;
        }

        /// <summary>
        /// Decrypts an <see cref="IEntry" />.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="password"></param>
        public void Decrypt(IBinEntry entry, SecureString password)
        {
            var encryptedData = entry.GetContent();
            // The content is decrypted first and then written back over the same entry. If
            // decryption throws, the stored content is left unchanged.
            var data = Decrypt(encryptedData, GetPassword(password));
            //// save the file to import folder overwrites the encrypted file!
            entry.SaveContent(data);
        }

        /// <summary>
        /// Encrypts an <see cref="IEntry" />.
        /// </summary>
        /// <param name="password"></param>
        public void Encrypt(IBinEntry binEntry, SecureString password)
        {
            var decryptedData = binEntry.GetContent();
            var data = Encrypt(decryptedData, GetPassword(password));
            // save the file to import folder overwrites the decrypted file!
            binEntry.SaveContent(data);
        }

        /// <summary>
        /// Encrypts and returns the encrypted byte array.
        /// </summary>
        /// <param name="decryptedData"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] decryptedData, SecureString password)
        {
            return Encrypt(decryptedData, GetPassword(password));
        }

        /// <summary>
        /// Decrypts and returns the decrypted byte array.
        /// </summary>
        /// <param name="encryptedData"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public byte[] Decrypt(byte[] encryptedData, SecureString password)
        {
            return Decrypt(encryptedData, GetPassword(password));
        }

        private byte[] Encrypt(byte[] data, string password)
        {
            // A new cryptography helper is created for each call, keyed by the password, so no
            // helper state is shared between calls.
            var encryptedData = cryptographyHelperCreator.Invoke(password).EncryptBinaryData(data);
            return encryptedData;
        }

        private byte[] Decrypt(byte[] data, string password)
        {
            var encryptedData = cryptographyHelperCreator.Invoke(password).DecryptBinaryData(data);
            return encryptedData;
        }
        
        /// <summary>
        /// NetworkCredential turns the SecureString into a managed string so the helper factory can
        /// take it. A null SecureString gives an empty password rather than an exception.
        /// </summary>
        private string GetPassword(SecureString secured)
        {
            var networkCredential = new NetworkCredential("device", secured);
            return networkCredential.Password;
        }
    }
}
