/*
 * Keeps the SDA settings of the currently open project in bindable properties and writes them back
 * on request. The constructor subscribes to the project-opened event and loads once. Each load
 * copies the project's SDA system settings into the properties, decrypts the authorization key
 * with a key derived from the cached project password, and registers observers that copy later
 * model changes across. Save copies the properties back, encrypts the key and commits them through
 * a new repository, while DeleteConfiguration clears the stored connection fields. A failed
 * decryption sets a flag and the placeholder "invalid", which Save uses to leave the stored key
 * untouched.
 */
using System;
using System.Linq.Expressions;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    using log4net;

    internal class SdaPersistenceService : NotifyBindableBase, ISdaPersistenceService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SdaPersistenceService));
        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<string, ICryptographyHelper> cryptographyHelperCreator;
        private readonly IProjectPasswordService projectPasswordService;
        private readonly ICurrentProjectProvider projectProvider;
        /// <summary>
        /// Set by each decryption attempt: true when the stored key could not be decrypted. Read by
        /// Save.
        /// </summary>
        private bool authorizationKeyUndecryptable;

        public SdaPersistenceService(ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repoFactory, IEventAggregator eventAggregator, Func<string, ICryptographyHelper> cryptographyHelperCreator, IProjectPasswordService projectPasswordService)
        {
            projectProvider = currentProjectProvider;
            repositoryFactory = repoFactory;
            this.cryptographyHelperCreator = cryptographyHelperCreator;
            this.projectPasswordService = projectPasswordService;
            // The null-conditional calls let construction proceed without an event aggregator; in
            // that case settings are loaded only once, here.
            eventAggregator?.GetEvent<OpenedProjectEvent>()?.Subscribe(this.HandleOpenProjectEvent);

            this.LoadProperties();
        }

        #region IConfigurationSettings
        public bool IsSdaActive
        {
            get { return this.Get<bool>(); } set { this.Set(value); }
        }

        public bool SdaAutoConnect
        {
            get { return this.Get<bool>(); } set { this.Set(value); }
        }

        public string SdaShortConnectorId
        {
            get { return this.Get<string>(); } set { this.Set(value); }
        }

        public string SdaAuthorizationKey
        {
            get { return this.Get<string>(); } set { this.Set(value); }
        }

        public string SdaAuthorizationKeyName
        {
            get { return this.Get<string>(); } set { this.Set(value); }
        }

        public string SdaDeviceName
        {
            get { return this.Get<string>(); } set { this.Set(value); }
        }

        /// <summary>
        /// Based on the decrypted key, so the "invalid" placeholder from a failed decryption also
        /// counts as configured.
        /// </summary>
        public bool IsConfigured
        {
            get { return !string.IsNullOrEmpty(this.SdaAuthorizationKey); }
        }
        #endregion

        #region ISdaPersistenceService
        public void Save()
        {
            var systemSettings = this.projectProvider.GetSystemSettings<ISdaSystemSettingsModel>();
            if (systemSettings != null)
            {
                systemSettings.IsSdaActive = this.IsSdaActive;
                systemSettings.SdaAutoConnect = this.SdaAutoConnect;
                systemSettings.SdaShortConnectorId = this.SdaShortConnectorId;
                // The key is written only if it decrypted at load or has since been changed from
                // "invalid". This keeps an undecryptable stored value from being replaced by the
                // encrypted placeholder.
                if (!this.authorizationKeyUndecryptable || this.SdaAuthorizationKey != "invalid")
                {
                    systemSettings.SdaAuthorizationKey = this.GetEncryptedAuthenticationKey();
                }
                systemSettings.SdaAuthorizationKeyName = this.SdaAuthorizationKeyName;
                systemSettings.SdaDeviceName = this.SdaDeviceName;

                using (var repo = this.repositoryFactory.CreateRepository())
                {
                    repo.Update(systemSettings);
                    // The device name is supplied as a localization element for the change log
                    // entry named by the key string.
                    repo.SaveChanges("ChangeLogSdaConfigurationChanged", false, new LocalizationElement(systemSettings.SdaDeviceName));
                }
            }
            else
            {
                Log.Error("Could not find SDA project part (system settings) for project '" + this.projectProvider?.GetCurrentOpenedProject()?.EntityName + "'.");
            }
        }

        public void DeleteConfiguration()
        {
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                var systemSettings = this.projectProvider.GetSystemSettings<ISdaSystemSettingsModel>();
                if (systemSettings != null)
                {
                    // IsSdaActive is left as it is; only auto-connect and the connection details
                    // are cleared.
                    systemSettings.SdaAutoConnect = false;
                    systemSettings.SdaShortConnectorId = string.Empty;
                    systemSettings.SdaAuthorizationKey = string.Empty;
                    systemSettings.SdaAuthorizationKeyName = string.Empty;
                    systemSettings.SdaDeviceName = string.Empty;

                    repo.Update(systemSettings);
                    // Only the persisted model is changed here. The properties follow through the
                    // observers registered in LoadProperties, except SdaAutoConnect, which has
                    // none.
                    repo.SaveChanges("ChangeLogResetSDAConfiguration");
                }
                else
                {
                    Log.Error("Could not find SDA project part (system settings) for project '" + this.projectProvider?.GetCurrentOpenedProject()?.EntityName + "'.");
                }
            }
        }
        #endregion

        private void HandleOpenProjectEvent(OpenProjectEventArgs obj)
        {
            this.LoadProperties();
        }

        /// <summary>
        /// Called from the constructor and on every opened-project event. Each call registers a
        /// fresh set of observers on the model it finds.
        /// </summary>
        private void LoadProperties()
        {
            var sdaSettingsModel = this.projectProvider.GetSystemSettings<ISdaSystemSettingsModel>();

            if (sdaSettingsModel != null)
            {
                this.IsSdaActive = sdaSettingsModel.IsSdaActive;
                this.SdaAutoConnect = sdaSettingsModel.SdaAutoConnect;
                this.SdaShortConnectorId = sdaSettingsModel.SdaShortConnectorId;
                // The stored key is held encrypted. The property holds the decrypted text, or
                // "invalid" when decryption fails.
                this.SdaAuthorizationKey = this.GetDecryptedAuthenticationKey(sdaSettingsModel.SdaAuthorizationKey);
                this.SdaAuthorizationKeyName = sdaSettingsModel.SdaAuthorizationKeyName;
                this.SdaDeviceName = sdaSettingsModel.SdaDeviceName;

                // Each observer copies one model property into this service when it changes.
                // SdaAutoConnect has no observer, so it is refreshed only by a full load.
                PropertyObserverFactory.CreateStatic(sdaSettingsModel, () => sdaSettingsModel.IsSdaActive, model => { this.IsSdaActive = model.IsSdaActive; })
                    .Register(this);
                PropertyObserverFactory.CreateStatic(sdaSettingsModel, () => sdaSettingsModel.SdaShortConnectorId, model => { this.SdaShortConnectorId = model.SdaShortConnectorId; })
                    .Register(this);
                // Key changes on the model go through the same decryption, so they also update
                // authorizationKeyUndecryptable.
                PropertyObserverFactory.CreateStatic(sdaSettingsModel, () => sdaSettingsModel.SdaAuthorizationKey, model => { this.SdaAuthorizationKey = this.GetDecryptedAuthenticationKey(model.SdaAuthorizationKey); })
                    .Register(this);
                PropertyObserverFactory.CreateStatic(sdaSettingsModel, () => sdaSettingsModel.SdaAuthorizationKeyName, model => { this.SdaAuthorizationKeyName = model.SdaAuthorizationKeyName; })
                    .Register(this);
                PropertyObserverFactory.CreateStatic(sdaSettingsModel, () => sdaSettingsModel.SdaDeviceName, model => { this.SdaDeviceName = model.SdaDeviceName; })
                    .Register(this);
            }
            else
            {
                Log.Error("Could not find SDA project part (system settings) for project '" + this.projectProvider?.GetCurrentOpenedProject()?.EntityName + "'.");
            }
        }

        private string GetDecryptedAuthenticationKey(string rawAuthenticationKey)
        {
            // Reset first so that a successful decryption clears the state left by an earlier
            // failure.
            this.authorizationKeyUndecryptable = false;
            try
            {
                var key = this.GetPassword(this.projectPasswordService.GetCachedPassword());
                return this.cryptographyHelperCreator(key).DecryptString(rawAuthenticationKey);
            }
            catch (CryptographicException)
            {
                // Only CryptographicException is handled and turned into the placeholder. Any
                // other exception reaches the caller of the load or the observer.
                Log.Error("The given authentication key from project can not be decrypted. Reason: the value may not be entrypted before.");
                this.authorizationKeyUndecryptable = true;
                return "invalid";
            }
        }

        private string GetEncryptedAuthenticationKey()
        {
            // Uses the same password-derived key as decryption, so the value written can be read
            // back by GetDecryptedAuthenticationKey while the cached password stays the same.
            return this.cryptographyHelperCreator(this.GetPassword(this.projectPasswordService.GetCachedPassword())).EncryptString(this.SdaAuthorizationKey);
        }

        private string GetPassword(SecureString secured)
        {
            // Without a project password, null is handed to the cryptography helper factory in
            // place of a key.
            if (!this.projectPasswordService.HasCurrentProjectPassword())
            {
                return null;
            }

            // NetworkCredential turns the SecureString into a plain string; the user name has no
            // effect on the Password value.
            return new NetworkCredential("device", secured).Password;
        }
    }
}
