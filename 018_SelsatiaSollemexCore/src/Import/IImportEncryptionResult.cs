/*
 * Outcome of handling an import's encryption: four status flags, plus access to the encrypted
 * project as a memory stream.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Import
{
    internal interface IImportEncryptionResult
    {
        bool Encrypted { get; }
        bool Authorized { get; }
        bool ProjectIsPasswordProtected { get; }
        bool Canceled { get; }
        MemoryStream GetEncryptedProject();
    }
}
