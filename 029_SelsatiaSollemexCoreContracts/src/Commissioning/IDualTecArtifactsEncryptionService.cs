/*
 * Encrypts entries read from a device; the password is optional.
 */
using System.Security;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IDualTecArtifactsEncryptionService
    {
        void Execute(IEntries fromDevice, SecureString password = null);
    }
}
