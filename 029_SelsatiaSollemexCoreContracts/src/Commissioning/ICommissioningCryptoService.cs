/*
 * Encrypts or decrypts a memory stream for commissioning and wraps the outcome in an
 * ICommissioningCryptoResult.
 */
using System.IO;
using System.Security;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    internal interface ICommissioningCryptoService
    {
        ICommissioningCryptoResult Decrypt(MemoryStream result);

        ICommissioningCryptoResult Encrypt(MemoryStream result);

        /// <summary>
        /// Overloads that take a SecureString use the given password instead of the one-argument
        /// form.
        /// </summary>
        ICommissioningCryptoResult Decrypt(MemoryStream stream, SecureString oldPassword);

        ICommissioningCryptoResult Encrypt(MemoryStream memoryStream, SecureString newPassword);
    }
}
