/*
 * Encrypts and decrypts using a SecureString password, working either on a binary import entry
 * directly or on a byte array and returning the resulting bytes.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Security;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IBinaryFileCryptographyService
    {
        void Encrypt(IBinEntry binEntry, SecureString password);
        void Decrypt(IBinEntry binEntry, SecureString password);
        byte[] Decrypt(byte[] encryptedData, SecureString password);
        byte[] Encrypt(byte[] decryptedData, SecureString password);
    }
}
