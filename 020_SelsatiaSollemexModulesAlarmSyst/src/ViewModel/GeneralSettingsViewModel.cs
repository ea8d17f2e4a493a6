/*
 * Backs the alarm system's general settings view. It takes the settings sub-device of the alarm
 * device as Model, copies two-trigger values from the main security area, and builds the list of
 * offered system languages. Observers keep the view model in step with its sources: a change to
 * the physical device collection re-runs Initialize, and a change to the main area's ArmingOrder
 * refreshes ArmingOrderEnabled. Later changes to the model's prefix, language and two-trigger time
 * are mirrored into the matching properties. Each save command opens its own repository, updates
 * the Model or the security areas, and saves with the same change-log key.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
    using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
    using Selsatia.Sollemex.Resources;
    using Resources = Selsatia.Sollemex.Resources.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Prism.Regions;

    /// <summary>
    /// Viewmodel for the config view
    /// </summary>
    public class GeneralSettingsViewModel : ValidatableBindableBase, IGeneralSettingsViewModel
    {
        /// <summary>
        /// Languages available in the first release.
        /// </summary>
        private static readonly string[] LanguagesInRelease1 = { "de-DE", "en-GB" };

        /// <summary>
        /// The business model for the general alarm system settings.
        /// </summary>
        private readonly IAlarmSystemGeneralSettingsBusinessModel settingsBusinessModel;

        /// <summary>
        /// Factory zum abholen von repos
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Der All devices collection provider.
        /// </summary>
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;

        /// <summary>
        /// Supplies the main security area, which is read for the two-trigger and arming-order
        /// values, and all zones, which are written when the two-trigger time is saved.
        /// </summary>
        private readonly ISecurityAreaService securityAreaService;

        /// <summary>
        /// Maps a language code to the display name from the business model. The view shows the
        /// names, while Model.SystemLanguage stores the code. FillLanguageCodeList skips keys
        /// already present, so repeated Initialize runs never add a code twice.
        /// </summary>
        private readonly Dictionary<string, string> languageCodeList = new Dictionary<string, string>();

        /// <summary>
        /// User changeable prefix when dialing out.
        /// </summary>
        private string externalCallPrefix;

        /// <summary>
        /// Initializes a new instance of the GeneralSettingsViewModel class.
        /// </summary>
        /// <param name="repositoryFactory">Factory for repositories.</param>
        /// <param name="allDevicesCollectionProvider">The device collection to collect devices from.</param>
        /// <param name="securityAreaService">Service to manage security areas.</param>
        /// <param name="alarmSettingsBusinessModel">Business.</param>
        public GeneralSettingsViewModel(
            IRepositoryFactory repositoryFactory,
            IDevicesCollectionProvider allDevicesCollectionProvider,
            ISecurityAreaService securityAreaService,
            IAlarmSystemGeneralSettingsBusinessModel alarmSettingsBusinessModel)
        {
            this.settingsBusinessModel = alarmSettingsBusinessModel;
            this.repositoryFactory = repositoryFactory;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.securityAreaService = securityAreaService;

            this.SaveGeneralSettingsCommand = new RelayCommand(this.SaveGeneralSettings);
            this.SaveSystemLanguageCommand = new RelayCommand(this.SaveSystemLanguage);
            this.SaveTwoTriggerCommand = new RelayCommand(this.SaveTwoTriggerSettings);
            this.EnableArmingOrder = new RelayCommand(this.ExecuteEnableArmingOrder);
            // Lists every member of each format enum so the view can offer them as choices.
            this.TimeDisplayFormatList = Enum.GetValues(typeof(TimeFormatType)).OfType<TimeFormatType>();
            this.DateDisplayFormatList = Enum.GetValues(typeof(DateFormatType)).OfType<DateFormatType>();

            // Any change to the physical device collection runs Initialize again, so Model and the
            // two-trigger values follow an alarm device being added or replaced.
            new CollectionObserverFactory().Observe(allDevicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(_ => { this.Initialize(); })
                .Register(this);

            // Watches ArmingOrder on the main area returned at construction and recomputes
            // ArmingOrderEnabled whenever it changes, including after ExecuteEnableArmingOrder has
            // changed it through the service.
            PropertyObserverFactory.CreateStatic(
                    this.securityAreaService.GetMainSecurityArea(),
                    () => this.securityAreaService.GetMainSecurityArea().ArmingOrder,
                    _ => { this.UpdateArmingOrderEnabled(); }, false)
                .Register(this);

            // Runs last, after the commands and observers exist, because Initialize goes through
            // the ExternalCallPrefix setter, and that setter uses the validation error container.
            this.Initialize();
        }

        /// <summary>
        /// Gets alarm system device setting.
        /// </summary>
        public IAlarmSystemDeviceSetting Model { get; private set; }

        /// <summary>
        /// Gets the command that activates the order of the selected general settings.
        /// </summary>
        public ICommand EnableArmingOrder { get; }

        /// <summary>
        /// Gets the command that saves the entered general settings of the selected tab. (Region and time, bypass)
        /// </summary>
        public ICommand SaveGeneralSettingsCommand { get; }

        /// <summary>
        /// Gets the command that saves two trigger settings of the selected tab.
        /// </summary>
        public ICommand SaveTwoTriggerCommand { get; }

        /// <summary>
        /// Gets the command that saves the selected system language.
        /// </summary>
        public ICommand SaveSystemLanguageCommand { get; }

        /// <summary>
        /// gets the list of all possible time formats
        /// </summary>
        public IEnumerable<TimeFormatType> TimeDisplayFormatList { get; }

        /// <summary>
        /// gets the list of all possible date formats
        /// </summary>
        public IEnumerable<DateFormatType> DateDisplayFormatList { get; }

        /// <summary>
        /// Display names taken from languageCodeList. InitLanguages reassigns the list on each
        /// Initialize run.
        /// </summary>
        public IEnumerable<string> LanguageList { get; private set; }

        /// <summary>
        /// Holds a display name, not a code. GetLanguageCode maps it back to the code on save, and
        /// UpdateLanguage sets it from the model's code.
        /// </summary>
        public string SelectedLanguage
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool TwoTrigger
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the External call prefix.
        /// </summary>
        public string ExternalCallPrefix
        {
            // The setter keeps an invalid value in the field so the view can show it with its
            // error. Only a value that passes validation is copied into Model.
            get { return this.externalCallPrefix; }

            set
            {
                this.externalCallPrefix = value;
                // For example, "00" passes and is written to Model. "0#" fails, so Model keeps its
                // previous prefix and an error is set instead.
                if (this.ValidateExternalCallPrefix())
                {
                    this.Model.ExternalCallPrefix = this.externalCallPrefix;
                }

                // Raised in both cases so the bound field refreshes together with its validation
                // state.
                this.RaisePropertyChanged(() => this.ExternalCallPrefix);
            }
        }

        public bool AutomaticConfiguration
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// This flag and the four tab flags below are set to true by OnNavigatedTo to pick the
        /// visible tab.
        /// </summary>
        public bool RegionAndTimeIsSelected
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool TwoTriggerIsSelected
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool ConfigureConnectionIsSelected
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool BypassIsSelected
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool ArmingOrderIsSelected
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Loaded from the main security area and mirrored from it by an observer.
        /// SaveTwoTriggerSettings writes this value into every zone.
        /// </summary>
        public int TwoTriggerTime
        {
            get
            {
                return this.Get<int>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// True whenever the main area's ArmingOrder is non-zero. ExecuteEnableArmingOrder hands
        /// the current value to the service.
        /// </summary>
        public bool ArmingOrderEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Looked up from the service on every access instead of being cached.
        /// </summary>
        public ISecurityAreaModel MainSecurityArea => this.securityAreaService.GetMainSecurityArea();

        /// <summary>
        /// Is triggered after navigation to the view and selects the tab given in the navigation context
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext == null)
            {
                return;
            }

            // Looks the key up case-insensitively. If the key is missing, FirstOrDefault yields a
            // default pair whose Value is null, so no case matches and the selection is left
            // unchanged. An unknown tab name behaves the same way. A known name only sets its own
            // flag to true.
            var tabName = (string)navigationContext.Parameters.FirstOrDefault(p => p.Key.Equals("SelectedTab", StringComparison.OrdinalIgnoreCase)).Value;
            switch (tabName)
            {
                case "RegionAndTime":
                    this.RegionAndTimeIsSelected = true;
                    return;
                case "Bypass":
                    this.BypassIsSelected = true;
                    return;
                case "ArmingOrder":
                    this.ArmingOrderIsSelected = true;
                    return;
                case "TwoTrigger":
                    this.TwoTriggerIsSelected = true;
                    return;
                case "ConfigureConnection":
                    this.ConfigureConnectionIsSelected = true;
                    return;
            }
        }

        /// <summary>
        /// Is triggered to determine if the existing view and viewmodel should be reused for the navigation request.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns>True in any case.</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always reuses this instance, so every navigation to the view, whatever its
            // SelectedTab, arrives at this instance's OnNavigatedTo.
            return true;
        }

        /// <summary>
        /// Is triggered before navigation away from the view
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private void SaveGeneralSettings(object args)
        {
            // The repository is created before the check, and the using block disposes it either
            // way. Nothing is written until Initialize has found a settings model.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                if (!this.ShouldSave())
                {
                    return;
                }

                repository.Update(this.Model);
                repository.SaveChanges("ChangeLogGeneralSettingsChanged");
            }
        }

        private void UpdateArmingOrderEnabled()
        {
            // Any arming order other than 0 (none) counts as enabled.
            this.ArmingOrderEnabled = this.securityAreaService.GetMainSecurityArea().ArmingOrder != 0;
        }

        /// <summary>
        /// Passes the current ArmingOrderEnabled value to the service. The service then changes the
        /// main area's ArmingOrder, and the observer set up in the constructor recomputes
        /// ArmingOrderEnabled from it.
        /// </summary>
        private void ExecuteEnableArmingOrder(object obj)
        {
            this.securityAreaService.EnableArmingOrder(this.ArmingOrderEnabled);
        }

        private bool ShouldSave()
        {
            return this.Model != null;
        }

        private void SaveTwoTriggerSettings(object args)
        {
            // Every zone gets the same two-trigger time inside one repository, and one SaveChanges
            // writes them all. SaveChanges is still called when there are no zones.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var securityAreas = this.securityAreaService.GetAllZones<ISecurityAreaModel>();
                foreach (var securityArea in securityAreas)
                {
                    securityArea.TwoTriggerTime = this.TwoTriggerTime;
                    repository.Update(securityArea);
                }

                repository.SaveChanges("ChangeLogGeneralSettingsChanged");
            }
        }

        private void SaveSystemLanguage(object args)
        {
            if (!this.ShouldSaveSystemLanguage())
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Converts the selected display name back to its code. ShouldSaveSystemLanguage
                // has already ensured the code is not empty.
                this.Model.SystemLanguage = this.GetLanguageCode(this.SelectedLanguage);
                repository.Update(this.Model);
                repository.SaveChanges("ChangeLogGeneralSettingsChanged");
            }
        }

        /// <summary>
        /// For example, if the selected name maps to "en-GB" while Model holds "de-DE", the
        /// language is saved. If it maps to "de-DE", or to an empty string because the name is
        /// unknown, nothing is saved.
        /// </summary>
        private bool ShouldSaveSystemLanguage()
        {
            var languageCode = this.GetLanguageCode(this.SelectedLanguage);
            // Skips the save when nothing changed or when the name has no known code. Without a
            // settings model there is nothing to save either.
            return this.ShouldSave() && this.Model.SystemLanguage != languageCode && !languageCode.IsEmpty();
        }

        private bool ValidateExternalCallPrefix()
        {
            // Old errors are cleared first, so a value that is now valid removes any earlier
            // message.
            this.ErrorsContainer.ClearErrors(() => this.ExternalCallPrefix);

            // Null or empty counts as valid, as does a value made only of digits. char.IsDigit
            // also accepts Unicode decimal digits from scripts other than ASCII.
            if (string.IsNullOrEmpty(this.externalCallPrefix)
                || this.externalCallPrefix.ToCharArray().All(char.IsDigit))
            {
                return true;
            }

            this.ErrorsContainer.SetErrors(
                () => this.ExternalCallPrefix,
                new[] { Resources.AlarmSystemExternalCallPrefixNumeric });
            return false;
        }

        private void Initialize()
        {
            // If no device has the Alarm system type, Model and the two-trigger values keep what
            // they had. The arming-order state and the languages are still refreshed below.
            var alarmDeviceModel = this.allDevicesCollectionProvider.GetPhysicalDeviceBy(dm => dm.SystemType == SystemTypeEnum.Alarm);
            if (alarmDeviceModel != null)
            {
                // Takes the first alarm sub-device as the settings object. The explicit cast to
                // IAlarmSystemDeviceSetting throws if that sub-device does not implement it.
                var generalSettings = this.allDevicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(alarmDeviceModel).FirstOrDefault();
                if (generalSettings != null)
                {
                    this.Model = (IAlarmSystemDeviceSetting)generalSettings;
                    this.RaisePropertyChanged(() => this.Model);
                    // Goes through the setter, so the loaded prefix is validated and the view is
                    // notified.
                    this.ExternalCallPrefix = this.Model.ExternalCallPrefix;

                    // Mirrors later model changes back into the view model. Writing the prefix
                    // into ExternalCallPrefix re-validates it.
                    PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.ExternalCallPrefix, model => { this.ExternalCallPrefix = model.ExternalCallPrefix; }, false).Register(this);
                    PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.SystemLanguage, _ => { this.UpdateLanguage(); }, false).Register(this);
                }

                this.TwoTrigger = this.MainSecurityArea.TwoTrigger;
                this.TwoTriggerTime = this.MainSecurityArea.TwoTriggerTime;

                // Only the two-trigger time is observed on the main area. TwoTrigger itself is
                // read just once per Initialize run.
                PropertyObserverFactory.CreateStatic(this.MainSecurityArea, () => this.MainSecurityArea.TwoTriggerTime, secArea => { this.TwoTriggerTime = secArea.TwoTriggerTime; }, false).Register(this);
            }

            // Runs whether or not an alarm device was found.
            this.UpdateArmingOrderEnabled();

            // Runs last so that UpdateLanguage sees the Model that was just loaded.
            this.InitLanguages();
        }

        private void InitLanguages()
        {
            this.FillLanguageCodeList();
            this.LanguageList = this.GetGetLanguages();
            this.UpdateLanguage();
        }

        private void UpdateLanguage()
        {
            // SelectedLanguage changes only when the model's code is present in languageCodeList.
            // An empty code or a code that was filtered out leaves the previous selection in
            // place.
            if (!string.IsNullOrEmpty(this.Model?.SystemLanguage)
                && this.languageCodeList.ContainsKey(this.Model.SystemLanguage))
            {
                this.SelectedLanguage = this.settingsBusinessModel.GetLanguageName(this.Model.SystemLanguage);
            }
        }

        private IEnumerable<string> GetGetLanguages()
        {
            return from entry in this.languageCodeList.Cast<KeyValuePair<string, string>>()
                   select entry.Value;
        }

        private void FillLanguageCodeList()
        {
            // For example, if the settings list "de-DE" and "fr-FR" and the toggle is off, only
            // "de-DE" is added, because it appears in LanguagesInRelease1.
            foreach (var languageCode in Settings.Default.SystemLanguages)
            {
                if (!this.languageCodeList.ContainsKey(languageCode))
                {
                    if (FeatureToggle.Instance["ShowAs2SecondReleaseFeatures"]
                        || LanguagesInRelease1.Any(forbidden => forbidden == languageCode))
                    {
                        this.languageCodeList.Add(languageCode, this.settingsBusinessModel.GetLanguageName(languageCode));
                    }
                }
            }
        }

        private string GetLanguageCode(string languageName)
        {
            // Reverse lookup from display name to code. A null or unknown name yields
            // string.Empty, which ShouldSaveSystemLanguage treats as nothing to save.
            return this.languageCodeList.ContainsValue(languageName) ? this.languageCodeList.SingleOrDefault(l => l.Value.Equals(languageName)).Key : string.Empty;
        }
    }
}
