/*
 * Encrypts and decrypts all entries of an archive or single element values; some overloads take an
 * explicit SecureString password and some take none.
 */
using System.Security;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IEntryEncryptionService
    {
        void DecryptEntries(IEntries zipEntries);

        void EncryptEntries(IEntries zipEntries, SecureString password);
        void EncryptEntries(IEntries zipEntries);
        string DecryptElementValue(string value, SecureString password);
        string DecryptElementValue(string value);
        string EncryptElementValue(string value);
        void DecryptEntries(IEntries zipEntries, SecureString password);
    }
}
