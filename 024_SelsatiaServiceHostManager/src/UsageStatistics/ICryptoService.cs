/*
 * Declares paired Encrypt and Decrypt operations on byte arrays, each also taking an entropy
 * array.
 */
namespace Selsatia.Service.HostManager.UsageStatistics
{
    public interface ICryptoService
    {
        byte[] Encrypt(byte[] data, byte[] entropy);

        byte[] Decrypt(byte[] data, byte[] entropy);
    }
}
