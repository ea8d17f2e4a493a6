/*
 * Re-encrypts a project's binary files under a new password. Execute walks every registered files
 * provider and asks each for the file models of the given repository and project. It passes each
 * model to ReEncryptFile, which reads the stored bytes, decrypts them with the old password and
 * encrypts them with the new one. It then writes the model back through the repository.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Linq;
using System.Security;

using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Security
{
    public class BinaryFileReEncryption : IReEncryptionService
    {
        private readonly IEnumerable<IEncryptedFilesProvider> encryptedFilesProviders;

        /// <summary>
        /// Lazy, so the cryptography service is resolved only when a file with non-default data
        /// actually has to be processed.
        /// </summary>
        private readonly Lazy<IBinaryFileCryptographyService> binaryFileCryptographyService;

        public BinaryFileReEncryption(IEnumerable<IEncryptedFilesProvider> encryptedFilesProviders,
                                      Lazy<IBinaryFileCryptographyService> binaryFileCryptographyService)
        {
            this.encryptedFilesProviders = encryptedFilesProviders;
            this.binaryFileCryptographyService = binaryFileCryptographyService;
        }

        #region Implementation of IReEncryptionService

        public void Execute(SecureString oldPassword,
                            SecureString newPassword,
                            IProjectModel project,
                            IRepository repository)
        {
            foreach (var filesProvider in this.encryptedFilesProviders)
            {
                var fileModels = filesProvider.GetFileModels(repository, project);

                // A provider returning null counts as having no files, so the loop goes on with
                // the next provider instead of failing.
                var files = fileModels ?? Array.Empty<IFileModel>();
                foreach (var fileModel in files)
                {
                    this.ReEncryptFile(fileModel, oldPassword, newPassword, repository);
                }
            }
        }

        #endregion

        private void ReEncryptFile(IFileModel fileModel,
                                   SecureString oldPassword,
                                   SecureString newPassword,
                                   IRepository repository)
        {
            // The current bytes come from the repository stream for the file's URI, not from
            // fileModel.Data.
            var binaryFileData = repository.GetFileStream(fileModel.Id.UriString).CloneStream().ToArray();
            // Files that still hold the default data are skipped and neither re-encrypted nor
            // updated.
            if (!FileModelConstants.IsDefaultData(binaryFileData))
            {
                // With no old password, the stored bytes are taken as plaintext and only encrypted
                // with the new password.
                var decrypted = oldPassword != null
                                    ? this.binaryFileCryptographyService.Value.Decrypt(binaryFileData, oldPassword)
                                    : binaryFileData;

                fileModel.Data = this.binaryFileCryptographyService.Value.Encrypt(decrypted, newPassword);
                repository.Update(fileModel);
            }
        }
    }
}
