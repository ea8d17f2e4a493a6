/*
 * Re-encrypts the project's SDA authorization key when the password changes. It reads the first
 * SDA system settings model among the project parts and decrypts its key with a helper built from
 * the old password. It then encrypts the plain key with a helper built from the new password and
 * writes the settings back through the repository. Nothing is decrypted or updated when no
 * settings model exists or its key is null or empty.
 */
using System;
using System.Linq;
using System.Security;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    internal class SdaReEncryption : IReEncryptionService
    {
        private readonly Func<string, ICryptographyHelper> cryptographyHelperCreator;

        public SdaReEncryption(Func<string, ICryptographyHelper> cryptographyHelperCreator)
        {
            this.cryptographyHelperCreator = cryptographyHelperCreator;
        }

        public void Execute(SecureString oldPassword, SecureString newPassword, IProjectModel project,
            IRepository repository)
        {
            var oldCryptographyHelper = cryptographyHelperCreator.Invoke(oldPassword.ToPlainText());

            var systemsettings = repository.GetChildCollection<ISdaSystemSettingsModel>(project, QualifiedName.ProjectParts)?.FirstOrDefault();

            if (!string.IsNullOrEmpty(systemsettings?.SdaAuthorizationKey))
            {
                var plainKey = oldCryptographyHelper.DecryptString(systemsettings.SdaAuthorizationKey);

                var newCryptographyHelper = cryptographyHelperCreator.Invoke(newPassword.ToPlainText());
                var encryptedKey = newCryptographyHelper.EncryptString(plainKey);

                // The new value is set only on the model in memory, and the repository Update
                // below is what persists it.
                systemsettings.SdaAuthorizationKey = encryptedKey;

                repository.Update(systemsettings);
            }
        }
    }
}
