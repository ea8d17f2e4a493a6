/*
 * Wraps Windows DPAPI with CurrentUser scope. Bytes encrypted here decrypt only under the same
 * user account and with the same entropy.
 */
namespace Selsatia.Service.HostManager.UsageStatistics
{
    using System.Security.Cryptography;

    public class CryptoService : ICryptoService
    {
        public byte[] Encrypt(byte[] data, byte[] entropy)
        {
            return ProtectedData.Protect(data, entropy, DataProtectionScope.CurrentUser);
        }

        public byte[] Decrypt(byte[] data, byte[] entropy)
        {
            return ProtectedData.Unprotect(data, entropy, DataProtectionScope.CurrentUser);
        }
    }
}
