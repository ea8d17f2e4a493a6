/*
 * Processes an import project stream in one of two ways: with a given device's password, or by
 * asking for a new password. Both return an encryption result.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Import
{
    internal interface IImportEncryptionService
    {
        IImportEncryptionResult ExecuteWithDevicePassword(MemoryStream project, string deviceId);
        IImportEncryptionResult ExecuteAndAskForNewPassword(MemoryStream zipStream);
    }
}
