/*
 * Backs a settings view in which the current project's remote access mode is chosen (none, OpenVPN
 * with or without the portal, dynamic DNS, or SDA) and its portal and VPN fields are edited.
 * RefreshViewModelData loads the project model and its SDA system settings, then registers
 * observers that copy model values into the editable properties and re-derive the selected mode
 * when the mode flags change. Each editable property validates itself in its setter, and the
 * matching save command can run only while that property has no errors. Each save writes the value
 * back to the model and commits it through a new repository, and a mode change writes every flag
 * at once in a single save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Interactivity.Converter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using Prism.Ioc;
using System.Windows.Input;
using System.Security.Policy;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// The view model's state is the project model, optional SDA settings, editable copies of five
    /// model fields with their validation errors, and help and link texts that follow the selected
    /// mode.
    /// </summary>
    public class RemoteAccessViewModel : ValidatableBindableBase, IRemoteAccessViewModel
    {
        /// <summary>
        /// Shared by every instance, and used to report a project that has no SDA system settings.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(RemoteAccessViewModel));
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Turns the stored portal password into editable text on load, and back into stored form
        /// on save.
        /// </summary>
        private readonly IEntryEncryptionService entryEncryptionService;

        // VPN (OpenVPN)
        private string vpnUserPort;
        /// <summary>
        /// Held as strings, not numbers, so that text which does not parse can still be shown and
        /// flagged by validation.
        /// </summary>
        private string vpnInstallerPort;
        private string vpnServerName;

        // Portal
        private string portalPassword;
        private string portalHostName;

        /// <summary>
        /// PortMin and PortMax bound both VPN ports inclusively to 1024..49151, the registered port
        /// range; a value of 1023 or 49152 fails.
        /// </summary>
        private const int PortMin = 1024;
        private const int PortMax = 49151;

        public RemoteAccessViewModel(
            ICurrentProjectProvider currentProjectProvider,
            IRepositoryFactory repositoryFactory,
            Func<IProcess> processCreator,
            IEntryEncryptionService entryEncryptionService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.entryEncryptionService = entryEncryptionService;

            // Runs first, so Model and SdaConfiguration are set before the setters and validators
            // below read them.
            RefreshViewModelData();

            // Each save command can run only while its own property has no errors in
            // ErrorsContainer, so an invalid field cannot be written to the model.
            SavePortalPasswordCommand = new RelayCommand(ignore => SavePortalPassword(), ignore => !ErrorsContainer.GetErrors(() => PortalPassword).Any());
            SavePortalHostNameCommand = new RelayCommand(ignore => SavePortalHostName(), ignore => !ErrorsContainer.GetErrors(() => PortalHostName).Any());
            SaveVpnServerNameCommand = new RelayCommand(ignore => SaveVpnServerName(), ignore => !ErrorsContainer.GetErrors(() => VpnServerName).Any());
            // The command parameter must be a VpnTypes value; ChangeSelectedRemoteAccessType casts
            // it directly.
            ChangeSelectedRemoteAccessCommand = new RelayCommand(ChangeSelectedRemoteAccessType);
            SaveVpnInstallerPortCommand = new RelayCommand(ignore => SaveVpnInstallerPort(), ignore => !ErrorsContainer.GetErrors(() => VpnInstallerPort).Any());
            SaveVpnUserPortCommand = new RelayCommand(ignore => SaveVpnUserPort(), ignore => !ErrorsContainer.GetErrors(() => VpnUserPort).Any());
            // Hands the current link text to Start on a process object freshly made by the
            // injected factory; the text is read when the command runs, so it follows
            // UpdateHelpText.
            ShowPortal = new RelayCommand(obj => processCreator().Start(HyperLinkToPortal));
            ShowPortalSDA = new RelayCommand(obj => processCreator().Start(HyperLinkToPortalSDA));

            ValidatePortalPassword();
            ValidatePortalHostName();
            // Needs SelectedVpnType, which RefreshViewModelData has already derived from the
            // model.
            UpdateHelpText();
        }

        public ICommand ChangeSelectedRemoteAccessCommand { get; }

        /// <summary>
        /// Lists every VpnTypes value, in declaration order, for the view to offer as choices.
        /// </summary>
        public Array VpnTypesFromEnum => Enum.GetValues(typeof(VpnTypes));

        public ICommand SavePortalPasswordCommand { get; }

        public ICommand ShowPortal { get; }

        public ICommand ShowPortalSDA { get; }

        public string HyperLinkToPortal
        {
            get => Get<string>();
            set => Set(value);
        }

        public string HyperLinkToPortalSDA
        {
            get => Get<string>();
            set => Set(value);
        }

        public string HelpText
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Setting a mode reverts all five editable fields to the model's stored values, so unsaved
        /// edits are lost whenever the selection changes, including when observers re-derive it.
        /// </summary>
        public VpnTypes SelectedVpnType
        {
            get => Get<VpnTypes>();
            set
            {
                Set(value);
                ResetValidationErrors();
            }
        }

        public IProjectModel Model
        {
            get => Get<IProjectModel>();
            set => Set(value);
        }

        public bool HyperLinkSet
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowSDAInformation
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand SavePortalHostNameCommand { get; }

        public ICommand SaveVpnServerNameCommand { get; }

        public ICommand SaveVpnInstallerPortCommand { get; }

        public ICommand SaveVpnUserPortCommand { get; }

        public string VpnUserPort
        {
            get => vpnUserPort;
            set
            {
                // Only spaces are trimmed, so " 1194 " is stored as "1194"; tabs stay and make the
                // text fail parsing.
                vpnUserPort = value?.Trim(' ');
                // Validation runs before the change notifications, so bindings that read
                // VpnUserPortError see the new result.
                ValidateVpnUserPort();
                RaisePropertyChanged(nameof(VpnUserPort));
                RaisePropertyChanged(nameof(VpnUserPortError));
            }
        }

        /// <summary>
        /// Shows only the first message; when a port both equals the other port and is out of
        /// range, two errors exist but just one is displayed.
        /// </summary>
        public string VpnUserPortError => ErrorsContainer.GetErrors(() => VpnUserPort).FirstOrDefault();

        public string VpnInstallerPort
        {
            get => vpnInstallerPort;
            set
            {
                vpnInstallerPort = value?.Trim(' ');
                ValidateVpnInstallerPort();
                RaisePropertyChanged(nameof(VpnInstallerPort));
                RaisePropertyChanged(nameof(VpnInstallerPortError));
            }
        }

        public string VpnInstallerPortError => ErrorsContainer.GetErrors(() => VpnInstallerPort).FirstOrDefault();

        public string VpnServerName
        {
            get => vpnServerName;
            set
            {
                vpnServerName = value;
                ValidateVpnServerName();
                RaisePropertyChanged(nameof(VpnServerName));
                RaisePropertyChanged(nameof(VpnServerNameError));
            }
        }

        public string VpnServerNameError => ErrorsContainer.GetErrors(() => VpnServerName).FirstOrDefault();

        public string PortalPassword
        {
            get => portalPassword;
            set
            {
                portalPassword = value;
                ValidatePortalPassword();
                RaisePropertyChanged(nameof(PortalPassword));
                RaisePropertyChanged(nameof(PortalPasswordError));
            }

        }
        public string PortalPasswordError => ErrorsContainer.GetErrors(() => PortalPassword).FirstOrDefault();

        public string PortalHostName
        {
            get => portalHostName;
            set
            {
                portalHostName = value;
                ValidatePortalHostName();
                RaisePropertyChanged(nameof(PortalHostName));
                RaisePropertyChanged(nameof(PortalHostNameError));
            }

        }

        public ISdaConfigurationSettings SdaConfiguration { get; private set; }

        /// <summary>
        /// These delegates run the same validators as the setters, against the values currently
        /// held here, and return the last error found or an empty string.
        /// </summary>
        public Func<string, string> GetHostNameError => ValidatePortalHostName;

        public Func<string, string> GetPortalPasswordError => ValidatePortalPassword;

        public Func<string, string> GetVpnInstallerPortError => ValidateVpnInstallerPort;

        public Func<string, string> GetVpnUserPortError => ValidateVpnUserPort;

        public Func<string, string> GetVpnServerNameError => ValidateVpnServerName;

        public string PortalHostNameError => ErrorsContainer.GetErrors(() => PortalHostName).FirstOrDefault();

        /// <summary> Refreshes all view model data. Loads new data from the DB. </summary>
        public void RefreshViewModelData()
        {
            // Drops the listeners kept from an earlier refresh, so observers of a previous model
            // are not left running beside the new ones.
            WeakEventListenerCollection.DisposeItemsAndClear();
            Model = currentProjectProvider.GetCurrentOpenedProject();

            // SingleOrDefault throws if the project has more than one SDA system entry; with none,
            // the else branch logs and SdaConfiguration keeps its earlier value, which is null on
            // the first run.
            if (currentProjectProvider.GetSystemsSettings().SingleOrDefault(system => system?.SystemType == SystemTypeEnum.Sda) is ISdaConfigurationSettings sdaSystem)
            {
                SdaConfiguration = sdaSystem;
            }
            else
            {
                // Model is read here, so this line needs the current project to be non-null.
                Log.Error($"Could not find SDA project part (system settings) for project '{Model.EntityName}'.");
            }

            // Model must already be assigned, because the setter calls ResetValidationErrors,
            // which reads Model.
            SelectedVpnType = GetVpnType(Model, SdaConfiguration);
            // Each observer copies one model field into its editable property, which validates it
            // again; the true argument is passed to the first five observers, and false to the
            // three mode observers below.
            PropertyObserverFactory.CreateStatic<IProjectModel>(Model, () => Model.PortalHostName, _ => PortalHostName = Model.PortalHostName, true).Register(this);
            PropertyObserverFactory.CreateStatic<IProjectModel>(Model, () => Model.VpnServerName, ignore => VpnServerName = Model.VpnServerName, true).Register(this);
            PropertyObserverFactory.CreateStatic<IProjectModel>(Model, () => Model.VpnUserPort, ignore => VpnUserPort = Model.VpnUserPort, true).Register(this);
            PropertyObserverFactory.CreateStatic<IProjectModel>(Model, () => Model.VpnInstallerPort, ignore => VpnInstallerPort = Model.VpnInstallerPort, true).Register(this);

            // The password is decrypted on every model change, so the editable property always
            // holds readable text and never the stored form.
            PropertyObserverFactory.CreateStatic<IProjectModel>(Model, () => Model.PortalPassword, ignore => PortalPassword = entryEncryptionService.DecryptElementValue(Model.PortalPassword), true).Register(this);

            // The three mode flags (SDA active, portal use, OpenVPN use) each re-derive
            // SelectedVpnType and refresh the help text, so a flag saved by UpdateVpynType returns
            // to the view through here.
            PropertyObserverFactory.CreateStatic<ISdaConfigurationSettings>(SdaConfiguration, () => SdaConfiguration.IsSdaActive,
               newModel =>
               {
                   SelectedVpnType = GetVpnType(Model, SdaConfiguration);
                   UpdateHelpText();
               }, false).Register(this);
            PropertyObserverFactory.CreateStatic<IProjectModel>(Model, () => Model.UseSelsatiaPortal,
                newModel =>
                {
                    SelectedVpnType = GetVpnType(Model, SdaConfiguration);
                    UpdateHelpText();
                }, false).Register(this);
            PropertyObserverFactory.CreateStatic<IProjectModel>(Model, () => Model.UseOpenVPN,
                newModel =>
                {
                    SelectedVpnType = GetVpnType(Model, SdaConfiguration);
                    UpdateHelpText();
                }, false).Register(this);
        }

        /// <summary>
        /// Clears all five error lists, then reloads the fields from the model; each setter
        /// validates again, so errors that still hold reappear right away.
        /// </summary>
        public void ResetValidationErrors()
        {
            ErrorsContainer.ClearErrors(() => VpnUserPort);
            ErrorsContainer.ClearErrors(() => VpnInstallerPort);
            ErrorsContainer.ClearErrors(() => PortalHostName);
            ErrorsContainer.ClearErrors(() => VpnServerName);
            ErrorsContainer.ClearErrors(() => PortalPassword);
            // The installer port is assigned before the user port, so the user port's equality
            // check sees the reloaded installer value.
            VpnInstallerPort = Model.VpnInstallerPort;
            PortalPassword = entryEncryptionService.DecryptElementValue(Model.PortalPassword);
            PortalHostName = Model.PortalHostName;
            VpnUserPort = Model.VpnUserPort;
            VpnServerName = Model.VpnServerName;
        }

        /// <summary>
        /// Validates the stored field, not the argument; null or empty text is the only error, and
        /// an empty return means valid.
        /// </summary>
        private string ValidatePortalPassword(string actualValue = null)
        {
            string result = string.Empty;
            ErrorsContainer.ClearErrors(() => PortalPassword);
            var errors = new List<string>();

            if (string.IsNullOrEmpty(portalPassword))
            {
                errors.Add(Resources.Resources.PortalPasswordEmpty);
                result = Resources.Resources.PortalPasswordEmpty;
            }

            ErrorsContainer.SetErrors(() => PortalPassword, errors);
            return result;
        }

        private string ValidatePortalHostName(string actualValue = null)
        {
            string result = string.Empty;
            ErrorsContainer.ClearErrors(() => PortalHostName);
            var errors = new List<string>();

            if (string.IsNullOrEmpty(portalHostName))
            {
                errors.Add(Resources.Resources.PortalHostNameEmpty);
                result = Resources.Resources.PortalHostNameEmpty;
            }

            ErrorsContainer.SetErrors(() => PortalHostName, errors);
            return result;
        }

        /// <summary>
        /// Each check adds its own message, and the returned text is the last one that matched, so
        /// the range message wins when both checks fail.
        /// </summary>
        private string ValidateVpnUserPort(string actualValue = null)
        {
            string result = string.Empty;
            ErrorsContainer.ClearErrors(() => VpnUserPort);
            var errors = new List<string>();

            // A plain string comparison of the trimmed texts: "1194" against "1194" fails, but
            // "01194" against "1194" passes this check. Both null also count as equal. Only this
            // property's errors change here; the installer port's equality error is checked again
            // only when its own setter or ResetValidationErrors runs.
            if (vpnUserPort == vpnInstallerPort)
            {
                errors.Add(Resources.Resources.VpnUserEqualsVpnInstallerError);
                result = Resources.Resources.VpnUserEqualsVpnInstallerError;
            }

            // When parsing fails, port is 0, so text such as "abc" or "" falls below PortMin and
            // gets the range message. "80" also fails, since 80 < 1024.
            int.TryParse(vpnUserPort, out var port);
            if (port < PortMin || port > PortMax)
            {
                errors.Add(string.Format(Resources.Resources.VpnUserPortValidationError, PortMin, PortMax));
                result = string.Format(Resources.Resources.VpnUserPortValidationError, PortMin, PortMax);
            }

            ErrorsContainer.SetErrors(() => VpnUserPort, errors);
            return result;
        }

        private string ValidateVpnInstallerPort(string actualValue = null)
        {
            string result = string.Empty;
            ErrorsContainer.ClearErrors(() => VpnInstallerPort);
            var errors = new List<string>();

            if (vpnUserPort == vpnInstallerPort)
            {
                errors.Add(Resources.Resources.VpnInstallerEqualsVpnUserError);
                result = Resources.Resources.VpnInstallerEqualsVpnUserError;
            }

            int.TryParse(vpnInstallerPort, out var port);
            if (port < PortMin || port > PortMax)
            {
                errors.Add(string.Format(Resources.Resources.VpnInstallerPortValidationError, PortMin, PortMax));
                result = string.Format(Resources.Resources.VpnInstallerPortValidationError, PortMin, PortMax);
            }

            ErrorsContainer.SetErrors(() => VpnInstallerPort, errors);
            return result;
        }

        /// <summary>
        /// Uri.CheckHostName returns Unknown for null, empty or malformed text, so this one check
        /// covers an empty field and also an invalid one; DNS names and IPv4 or IPv6 addresses
        /// pass.
        /// </summary>
        private string ValidateVpnServerName(string actualValue = null)
        {
            string result = string.Empty;
            ErrorsContainer.ClearErrors(() => VpnServerName);
            var errors = new List<string>();

            if (Uri.CheckHostName(VpnServerName) == UriHostNameType.Unknown)
            {
                errors.Add(Resources.Resources.VpnServerNameEmpty);
                result = Resources.Resources.VpnServerNameEmpty;
            }

            ErrorsContainer.SetErrors(() => VpnServerName, errors);
            return result;
        }

        /// <summary>
        /// Every save follows the same sequence: copy the edited value into Model, mark it updated,
        /// and commit with a change key, all within a repository that is disposed afterwards.
        /// </summary>
        private void SaveVpnUserPort()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                Model.VpnUserPort = VpnUserPort;
                repository.Update(Model);
                // The port saves pass the new value along with the change key; the name and
                // password saves pass only the key.
                repository.SaveChanges(
                    "ChangedVpnUserPort",
                    new LocalizationElement(Model.VpnUserPort));
            }
        }

        private void SaveVpnInstallerPort()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                Model.VpnInstallerPort = VpnInstallerPort;
                repository.Update(Model);
                repository.SaveChanges(
                    "ChangedVpnInstallerPort",
                    new LocalizationElement(Model.VpnInstallerPort));
            }
        }

        private void SaveVpnServerName()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                Model.VpnServerName = VpnServerName;
                repository.Update(Model);
                repository.SaveChanges("ChangedVpnServerName");
            }
        }

        private void SavePortalHostName()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                Model.PortalHostName = PortalHostName;
                repository.Update(Model);
                repository.SaveChanges("ChangedPortalHostName");
            }
        }

        private void SavePortalPassword()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The model receives only the encrypted form, and the change record carries no
                // value.
                Model.PortalPassword = entryEncryptionService.EncryptElementValue(PortalPassword);
                repository.Update(Model);
                repository.SaveChanges("ChangedPortalPassword");
            }
        }

        /// <summary>
        /// Maps the three flags to one mode. Portal on, OpenVPN off and SDA inactive gives
        /// DynamisDns; SDA active with both others off gives SecureDeviceAccess. A null SDA
        /// configuration counts as inactive.
        /// </summary>
        private VpnTypes GetVpnType(IProjectModel model, ISdaConfigurationSettings sdaConfiguration)
        {
            if ((model.UseSelsatiaPortal != true && model.UseOpenVPN != true) && sdaConfiguration?.IsSdaActive != true) { return VpnTypes.NoVpn; }
            if (model.UseSelsatiaPortal == true && model.UseOpenVPN == true && sdaConfiguration?.IsSdaActive != true) { return VpnTypes.OpenVpnwithSelsatiaPortal; }
            if (model.UseSelsatiaPortal != true && model.UseOpenVPN == true && sdaConfiguration?.IsSdaActive != true) { return VpnTypes.OpenVpnwithoutSelsatiaPortal; }
            if (model.UseSelsatiaPortal == true && model.UseOpenVPN != true && sdaConfiguration?.IsSdaActive != true) { return VpnTypes.DynamisDns; }
            if (sdaConfiguration?.IsSdaActive == true && model.UseSelsatiaPortal != true && model.UseOpenVPN != true) { return VpnTypes.SecureDeviceAccess; }

            // Reached only when SDA is active together with the portal or OpenVPN, a mix that no
            // single mode describes.
            return VpnTypes.NoVpn;
        }


        /// <summary>
        /// Sets all three flags to match the chosen mode. SelectedVpnType is not assigned here; it
        /// follows through the flag observers registered in RefreshViewModelData.
        /// </summary>
        private void UpdateVpynType(VpnTypes selectedType, IProjectModel model, ISdaConfigurationSettings sdaConfiguration)
        {
            // At most one branch matches, so hasChanged reflects only the chosen mode's comparison
            // with the previous flags.
            bool hasChanged = false;
            if (selectedType == VpnTypes.NoVpn)
            {
                // Example: with all three flags already off, choosing NoVpn leaves hasChanged
                // false and nothing is saved.
                hasChanged = model.UseOpenVPN || model.UseSelsatiaPortal || sdaConfiguration?.IsSdaActive == true;
                model.UseOpenVPN = false;
                model.UseSelsatiaPortal = false;
                if (sdaConfiguration != null) { sdaConfiguration.IsSdaActive = false; }
            }
            if (selectedType == VpnTypes.OpenVpnwithSelsatiaPortal)
            {
                hasChanged = !model.UseOpenVPN || !model.UseSelsatiaPortal || sdaConfiguration?.IsSdaActive == true;
                model.UseOpenVPN = true;
                model.UseSelsatiaPortal = true;
                if (sdaConfiguration != null) { sdaConfiguration.IsSdaActive = false; }
            }
            if (selectedType == VpnTypes.OpenVpnwithoutSelsatiaPortal)
            {
                hasChanged = !model.UseOpenVPN || model.UseSelsatiaPortal || sdaConfiguration?.IsSdaActive == true;
                model.UseOpenVPN = true;
                model.UseSelsatiaPortal = false;
                if (sdaConfiguration != null) { sdaConfiguration.IsSdaActive = false; }
            }
            if (selectedType == VpnTypes.DynamisDns)
            {
                hasChanged = model.UseOpenVPN || !model.UseSelsatiaPortal || sdaConfiguration?.IsSdaActive == true;
                model.UseOpenVPN = false;
                model.UseSelsatiaPortal = true;
                if (sdaConfiguration != null) { sdaConfiguration.IsSdaActive = false; }
            }

            if (selectedType == VpnTypes.SecureDeviceAccess)
            {
                // With a null SDA configuration the last term is false, so the flags count as
                // changed only if OpenVPN or the portal was on, and no SDA flag can be set.
                hasChanged = model.UseOpenVPN || model.UseSelsatiaPortal || sdaConfiguration?.IsSdaActive == false;
                model.UseOpenVPN = false;
                model.UseSelsatiaPortal = false;
                if (sdaConfiguration != null) { sdaConfiguration.IsSdaActive = true; }
            }

            // Saves only when a flag actually changed, so picking the current mode again writes
            // nothing.
            if (hasChanged == true)
            {
                using (var repository = repositoryFactory.CreateRepository())
                {
                    // Gets the display name of the mode, which is passed with the change key.
                    var selectedRemoteAccessTypeText = new EnumToFriendlyNameConverter().Convert(selectedType, null, null, null)?.ToString();
                    repository.Update(Model);
                    // The SDA settings are saved only when the object also implements
                    // ISystemSettingsModel; otherwise just the project model is updated.
                    var gatewaySdaSettings = SdaConfiguration as ISystemSettingsModel;
                    if (gatewaySdaSettings != null)
                    {
                        repository.Update(gatewaySdaSettings);
                    }

                    repository.SaveChanges(
                        "ChangedRemoteAccessType",
                        new LocalizationElement(selectedRemoteAccessTypeText));
                }
            }
        }

        private void ChangeSelectedRemoteAccessType(object obj)
        {
            UpdateVpynType((VpnTypes)obj, Model, SdaConfiguration);
        }

        /// <summary>
        /// Chooses the help text, portal link and visibility flags for the current SelectedVpnType;
        /// the default branch handles any value not listed and matches NoVpn.
        /// </summary>
        private void UpdateHelpText()
        {
            switch (SelectedVpnType)
            {
                case VpnTypes.SecureDeviceAccess:
                    HelpText = Resources.Resources.SdaHelpText;
                    HyperLinkToPortal = Resources.Resources.LocalizedGeraetePortalHyperLink;
                    // Only this branch assigns HyperLinkToPortalSDA; the other modes leave it as
                    // it was and hide it through ShowSDAInformation.
                    HyperLinkToPortalSDA = "https://www.remote-portal.example/";
                    HyperLinkSet = true;
                    ShowSDAInformation = true;
                    break;

                case VpnTypes.DynamisDns:
                    HelpText = Resources.Resources.DynDnsHelpText;
                    HyperLinkToPortal = Resources.Resources.LocalizedGeraetePortalHyperLink;
                    HyperLinkSet = true;
                    ShowSDAInformation = false;
                    break;

                case VpnTypes.OpenVpnwithSelsatiaPortal:
                    HelpText = Resources.Resources.OpenVpnWithSelsatiaDevicePortalHelpText;
                    HyperLinkToPortal = Resources.Resources.LocalizedGeraetePortalHyperLink;
                    HyperLinkSet = true;
                    ShowSDAInformation = false;
                    break;

                case VpnTypes.OpenVpnwithoutSelsatiaPortal:
                    HelpText = Resources.Resources.OpenVpnWithoutSelsatiaDevicePortalHelpText;
                    HyperLinkToPortal = string.Empty;
                    HyperLinkSet = false;
                    ShowSDAInformation = false;
                    break;

                case VpnTypes.NoVpn:
                    HelpText = string.Empty;
                    HyperLinkToPortal = string.Empty;
                    HyperLinkSet = false;
                    ShowSDAInformation = false;
                    break;

                default:
                    HelpText = string.Empty;
                    HyperLinkToPortal = string.Empty;
                    HyperLinkSet = false;
                    ShowSDAInformation = false;
                    break;
            }
        }

        /// <summary>
        /// Wraps the secure string in a NetworkCredential only to read its Password property, which
        /// returns it as plain text.
        /// </summary>
        private string GetPassword(SecureString secured)
        {
            var credentials = new NetworkCredential("device", secured);
            return credentials.Password;
        }
        
    }
}
