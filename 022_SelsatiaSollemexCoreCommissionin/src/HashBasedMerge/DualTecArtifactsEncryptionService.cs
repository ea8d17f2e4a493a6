/*
 * Encrypts, in place, the binary import entries from the device whose collection matches
 * DualTecArtifacts. A password given by the caller is used; otherwise the cached project password
 * is fetched. Each matching entry is handed to the binary file cryptography service, which
 * overwrites its content with the encrypted bytes.
 */
using System.Linq;
using System.Security;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <summary>
    /// Inspects the IEntries for releventEntries and encrypt them.
    /// </summary>
    internal class DualTecArtifactsEncryptionService : IDualTecArtifactsEncryptionService
    {
        private readonly IBinaryFileCryptographyService binaryFileCryptographyService;
        private readonly IProjectPasswordService passwordService;

        /// <summary>
        /// C'Tor of the DualTecArtifactEncryptionService class.
        /// </summary>
        /// <param name="binaryFileCryptographyService"></param>
        public DualTecArtifactsEncryptionService(IBinaryFileCryptographyService binaryFileCryptographyService, IProjectPasswordService passwordService)
        {
            this.binaryFileCryptographyService = binaryFileCryptographyService;
            this.passwordService = passwordService;
        }

        #region Implementation of IDualTecArtifactsEncryptionService

        /// <summary>
        /// Encrypts the entities of Category DualTecArtifacts from the import.
        /// </summary>
        /// <param name="fromDevice"></param>
        public void Execute(IEntries fromDevice, SecureString password = null)
        {
            ExecuteInternal(fromDevice, password);
        }

        private System.Collections.Generic.IEnumerable<IBinEntry> ExecuteInternal(IEntries fromDevice, SecureString password = null)
        {
            // A null password falls back to the cached project password. If the password service
            // itself is null, the password stays null and is passed on unchanged.
            if (password == null)
                password = passwordService?.GetCachedPassword();
            // ReSharper disable once PossibleNullReferenceException
            var releventEntries = fromDevice.ImportEntries.OfType<IBinEntry>().Where(entry => entry.CollectionMatches(QualifiedName.DualTecArtifacts)).ToList();
            // The matching entries are gathered into a list first, so the filter has run in full
            // before any entry content is overwritten.
            foreach (var importEntry in releventEntries)
                binaryFileCryptographyService.Encrypt(importEntry, password);
            return releventEntries;
        }

        #endregion
    }
}
