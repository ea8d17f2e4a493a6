/*
 * Re-encrypts the project's stored portal password when the project password changes. A
 * cryptography helper built from the old password decrypts the stored value, and a helper built
 * from the new password encrypts that plaintext again. The updated project is then saved through
 * the repository.
 */
using System;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Security
{
    using System.Security;

    internal class PortalPasswordReEncryption : IReEncryptionService
    {
        private readonly Func<string, ICryptographyHelper> cryptographyHelperCreator;

        public PortalPasswordReEncryption(Func<string, ICryptographyHelper> cryptographyHelperCreator)
        {
            this.cryptographyHelperCreator = cryptographyHelperCreator;
        }

        #region Implementation of IReEncryptionService

        public void Execute(SecureString oldPassword,
                            SecureString newPassword,
                            IProjectModel project,
                            IRepository repository)
        {
            // Helpers are created per plain-text password. The old password must be the one the
            // stored portal password was encrypted with, or the decryption cannot recover it.
            var cryptographyHelper = cryptographyHelperCreator.Invoke(oldPassword.ToPlainText());
            var decrypt = cryptographyHelper.DecryptString(project.PortalPassword);
            project.PortalPassword = cryptographyHelperCreator.Invoke(newPassword.ToPlainText()).EncryptString(decrypt);

            repository.Update(project);
        }

        #endregion
    }
}
