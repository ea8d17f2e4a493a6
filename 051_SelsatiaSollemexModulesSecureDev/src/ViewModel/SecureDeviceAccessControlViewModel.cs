/*
 * Backs the SDA configuration panel. It mirrors the persistence service's device name,
 * authorization key name and configured flag, and the auto-connect setting of the project's SDA
 * system settings. It offers one command that opens the configuration dialog and one that shows a
 * warning dialog before deletion. Each mirrored value is copied once in the constructor and then
 * kept current by a listener on its source, so the panel follows changes made elsewhere.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.ViewModel
{
    internal partial class SecureDeviceAccessControlViewModel : NotifyBindableBase, ISecureDeviceAccessControlViewModel
    {
        private readonly ISdaPersistenceService persistenceService;
        
        public SecureDeviceAccessControlViewModel(ISdaPersistenceService persistenceService, ICurrentProjectProvider currentProjectProvider, Func<IDialogBase> messageDialogCreator,
            IDialogHelper dialogHelper)
        {
            {
                this.persistenceService = persistenceService;

                // The warning dialog is created once and reused for every delete request; when it
                // is null, the delete command does nothing.
                var warningDialog = CreateWarningDialog(messageDialogCreator);

                ConfigureSdaCommand = new RelayCommand(_ => dialogHelper.ShowConfigurationDialog(), ignoreParameter: false);
                DeleteConfigurationCommand = new RelayCommand(_ => warningDialog?.ShowDialogAsync(), ignoreParameter: false);

                // These initial copies cover the time before any change arrives, since the
                // listeners below react only to later changes.
                SdaDeviceName = this.persistenceService.SdaDeviceName;
                IsSdaConfigured = this.persistenceService.IsConfigured;
                SdaAuthorizationKeyName = this.persistenceService.SdaAuthorizationKeyName;

                // Each listener copies the new value from the model it receives into the bound
                // property.
                this.persistenceService.CreateStatic(() => this.persistenceService.SdaDeviceName, model=> SdaDeviceName = model.SdaDeviceName).Register(this);
                this.persistenceService.CreateStatic(() => this.persistenceService.SdaAuthorizationKeyName, model => SdaAuthorizationKeyName = model.SdaAuthorizationKeyName).Register(this);
                this.persistenceService.CreateStatic(() => this.persistenceService.IsConfigured, model => IsSdaConfigured = model.IsConfigured).Register(this);

                var sdaConfigurationModel = currentProjectProvider.GetSystemSettings<Contracts.Models.ISdaSystemSettingsModel>();
                // Without SDA system settings, ConnectAutomaticToSda keeps its default of false
                // and is not watched.
                if (sdaConfigurationModel != null)
                {
                    ConnectAutomaticToSda = sdaConfigurationModel.SdaAutoConnect;
                    sdaConfigurationModel.CreateStatic(() => sdaConfigurationModel.SdaAutoConnect, model => ConnectAutomaticToSda = model.SdaAutoConnect).Register(this);
                }
            }
        }

        public ICommand ConfigureSdaCommand { get; }

        public ICommand DeleteConfigurationCommand { get; }

        public bool IsSdaConfigured
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ConnectAutomaticToSda
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string SdaDeviceName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string SdaAuthorizationKeyName
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
