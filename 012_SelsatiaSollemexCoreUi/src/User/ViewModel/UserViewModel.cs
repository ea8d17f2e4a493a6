using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.User.ViewModel
{
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using Resources = Selsatia.Sollemex.Resources.Resources;

    /// <summary>
    /// One user of the user list: name, PINs, role, security areas, access times, the visualization
    /// profile's parameters and remote access. Each change is written through the user service,
    /// which saves it with its change-log entry.
    /// </summary>
    public class UserViewModel : ValidatableBindableBase, IUserViewModel
    {
        private const int DaysOfWeek = 7;

        private readonly IUserService userService;
        private readonly IZoneService zoneService;
        private readonly Func<IUserPasswordEnterDialogViewModel> createPasswordDialog;
        private readonly Func<IUserModel, ISetupInstallerRemoteAccessDialogViewModel> createRemoteAccessDialog;
        private readonly IUserGroupViewModel[] groups;
        private readonly Lazy<ICollectionView> filteredGroups;
        private readonly Lazy<IParameterViewModel[]> parameterViewModels;
        private string pinCode;
        private string alarmPinCode;

        public UserViewModel(
            IUserModel model,
            IUserService userService,
            IZoneService zoneService,
            IUserViewConfiguration viewConfiguration,
            Func<IUserGroupModel, IUserViewModel, IUserGroupViewModel> createGroupViewModel,
            IGenericParameterViewModelFactory parameterViewModelFactory,
            ILocalizationService localizationService,
            Func<IUserPasswordEnterDialogViewModel> createPasswordDialog,
            Func<IUserModel, ISetupInstallerRemoteAccessDialogViewModel> createRemoteAccessDialog,
            IFocusSelectionBuffer focusSelectionBuffer)
        {
            Model = model;
            ViewConfiguration = viewConfiguration;
            this.userService = userService;
            this.zoneService = zoneService;
            this.createPasswordDialog = createPasswordDialog;
            this.createRemoteAccessDialog = createRemoteAccessDialog;
            alarmPinCode = model.AlarmPinCode;

            groups = userService.UserGroups.Select(group => createGroupViewModel(group, this)).ToArray();
            filteredGroups = new Lazy<ICollectionView>(() => System.Windows.Data.CollectionViewSource.GetDefaultView(groups));
            SmartIndex = new SmartIndex(() => Model.SmartIndex, index => Model.SmartIndex = index);
            // The profile's parameters are those of the visualization profile the user logs in with.
            parameterViewModels = new Lazy<IParameterViewModel[]>(() =>
            {
                var profile = userService.GetAssociatedProfile(Model);
                return profile == null
                    ? new IParameterViewModel[0]
                    : parameterViewModelFactory.Create(profile, new Lazy<IPackageParameterHostBaseModel>(() => localizationService.GetPackageHostParameterModel(profile))).ToArray();
            });

            // As in the other lists, renaming puts the focus into the name box of this user.
            RenameCommand = new RelayCommand(_ => focusSelectionBuffer.Id = Model.Id, _ => IsRenameAble);

            UpdateCommand = new RelayCommand(() => this.userService.Update(Model));
            UpdatePinCodeCommand = new RelayCommand(_ => UpdatePinCode(), _ => PinCodeConsistently && !HasErrors);
            ShowPasswordEnterDialogCommand = new RelayCommand(ShowPasswordEnterDialog);
            SetupRemoteAccessCommand = new RelayCommand(() => this.createRemoteAccessDialog(Model).ShowDialog());
            RemoveRemoteAccessCommand = new RelayCommand(RemoveRemoteAccess);
        }

        public IUserModel Model { get; }

        public IIdObject Id => Model.Id;

        public T GetModel<T>() where T : class => Model as T;

        #region name and list entry

        public string Name
        {
            get => Model.EntityName;
            set
            {
                if (!string.IsNullOrEmpty(value) && value != Model.EntityName)
                {
                    userService.UpdateName(Model, value);
                    RaisePropertyChanged(nameof(Name));
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }

        public string LogicalName
        {
            get => Model.LogicalName;
            set
            {
                if (!string.IsNullOrEmpty(value) && value != Model.LogicalName)
                {
                    userService.UpdateLogicalName(Model, value);
                    RaisePropertyChanged(nameof(LogicalName));
                }
            }
        }

        public string DisplayName => Name;

        public string Icon1ResourceKey => Model.IsUserInstaller ? "SelsatiaIconUserRoleInstaller" : Model.IsUserAdmin ? "SelsatiaIconUserRoleAdmin" : "SelsatiaIconUserSingle";

        public bool ShowIcon2 => false;

        public string Icon2ResourceKey => null;

        public ISmartIndex SmartIndex { get; }

        public string GroupHeaderName => Model.IsDeletable ? Resources.UserGroupHeaderName : Resources.UserBuildInGroupHeaderName;

        public bool IsRenameAble => Model.IsEditable;

        public bool IsLogicalNameRenameAble => Model.IsEditable;

        public bool IsUserAdmin => Model.IsUserAdmin;

        public ICommand RenameCommand { get; }

        public ICommand UpdateCommand { get; }

        public IUserViewConfiguration ViewConfiguration { get; }

        #endregion

        #region PINs and access code

        /// <summary>
        /// The PIN as typed; the model holds only its hash, so it starts empty.
        /// </summary>
        public string PinCode
        {
            get => pinCode;
            set
            {
                pinCode = value;
                ErrorsContainer.SetErrors(nameof(PinCode), IsValidPin(value) ? new string[0] : new[] { Resources.PinCodeValidationErrorString });
                RaisePropertyChanged(nameof(PinCode));
            }
        }

        public bool PinCodeConsistently { get => Get<bool>(); set => Set(value); }

        public string PinCodeHintText => Resources.PinCodeHintText;

        public bool ResetPinCode
        {
            get => Model.ResetPinCode;
            set
            {
                userService.UpdateResetPin(Model, value);
                RaisePropertyChanged(nameof(ResetPinCode));
            }
        }

        public string AlarmPinCode
        {
            get => alarmPinCode;
            set
            {
                alarmPinCode = value;
                var valid = IsValidPin(value);
                ErrorsContainer.SetErrors(nameof(AlarmPinCode), valid ? new string[0] : new[] { Resources.AlarmPinIsNotValid });
                if (valid && value != Model.AlarmPinCode)
                {
                    userService.UpdateAlarmPin(Model, value);
                }

                RaisePropertyChanged(nameof(AlarmPinCode));
            }
        }

        public int PinLength => 4;

        public string AlarmPinHintText => Resources.UserPinboxHintText;

        /// <summary>
        /// Installers enter a PIN; the built-in administrator has the test-run code derived from
        /// the user id, which cannot be changed.
        /// </summary>
        public string AccessCodeLabel => Model.IsUserInstaller
            ? Resources.AccessCodeLabelPin
            : IsBuiltInAdministrator ? Resources.AccessCodeLabelTestRun : Resources.AccessCodeLabelDefault;

        public bool PinIsReadOnly => IsBuiltInAdministrator;

        public string TestRunCode => Model.UserId.ToString("D4");

        public bool ShowInstallerSpecificHint => Model.IsUserInstaller;

        public ICommand UpdatePinCodeCommand { get; }

        #endregion

        #region role and security areas

        public IUserGroupViewModel SelectedGroup => groups.FirstOrDefault(group => group.IsChecked);

        public ICollectionView FilteredGroups => filteredGroups.Value;

        public bool MainSecurityAreaChecked { get => IsInSecurityArea(UiTypeEnum.MainSecurityArea); set => SetSecurityArea(UiTypeEnum.MainSecurityArea, value); }

        public bool SecurityArea2Checked { get => IsInSecurityArea(UiTypeEnum.SecurityArea2); set => SetSecurityArea(UiTypeEnum.SecurityArea2, value); }

        public bool SecurityArea3Checked { get => IsInSecurityArea(UiTypeEnum.SecurityArea3); set => SetSecurityArea(UiTypeEnum.SecurityArea3, value); }

        public bool SecurityArea4Checked { get => IsInSecurityArea(UiTypeEnum.SecurityArea4); set => SetSecurityArea(UiTypeEnum.SecurityArea4, value); }

        #endregion

        #region time-restricted access

        public bool TimeRestrictedAccessActive { get => Model.TimeRestrictedAccessActive; set => UpdateModel(() => Model.TimeRestrictedAccessActive = value); }

        /// <summary>
        /// Access times apply to users of the User role only.
        /// </summary>
        public bool TimeRestrictedAccessVisible => SelectedGroup?.Role == UserRole.User;

        public bool HasMondayAccess { get => HasAccessOn(0); set => SetAccessOn(0, value); }

        public bool HasTuesdayAccess { get => HasAccessOn(1); set => SetAccessOn(1, value); }

        public bool HasWednesdayAccess { get => HasAccessOn(2); set => SetAccessOn(2, value); }

        public bool HasThursdayAccess { get => HasAccessOn(3); set => SetAccessOn(3, value); }

        public bool HasFridayAccess { get => HasAccessOn(4); set => SetAccessOn(4, value); }

        public bool HasSaturdayAccess { get => HasAccessOn(5); set => SetAccessOn(5, value); }

        public bool HasSundayAccess { get => HasAccessOn(6); set => SetAccessOn(6, value); }

        public DateTime AccessTimeFrom { get => ToDateTime(Model.AccessTimeFrom); set => UpdateModel(() => Model.AccessTimeFrom = value.TimeOfDay); }

        public DateTime AccessTimeTo { get => ToDateTime(Model.AccessTimeTo); set => UpdateModel(() => Model.AccessTimeTo = value.TimeOfDay); }

        public DateTime AccessTimeFrom2 { get => ToDateTime(Model.AccessTimeFrom2); set => UpdateModel(() => Model.AccessTimeFrom2 = value.TimeOfDay); }

        public DateTime AccessTimeTo2 { get => ToDateTime(Model.AccessTimeTo2); set => UpdateModel(() => Model.AccessTimeTo2 = value.TimeOfDay); }

        public bool SecondTimePeriodActive { get => Model.SecondTimePeriodActive; set => UpdateModel(() => Model.SecondTimePeriodActive = value); }

        public string MondayAbbreviation => Resources.WeekDayAbbreviationMonday;

        public string TuesdayAbbreviation => Resources.WeekDayAbbreviationTuesday;

        public string WednesdayAbbreviation => Resources.WeekDayAbbreviationWednesday;

        public string ThursdayAbbreviation => Resources.WeekDayAbbreviationThursday;

        public string FridayAbbreviation => Resources.WeekDayAbbreviationFriday;

        public string SaturdayAbbrevation => Resources.WeekDayAbbreviationSaturday;

        public string SundayAbbreviation => Resources.WeekDayAbbreviationSunday;

        #endregion

        #region password, profile parameters and remote access

        public string PasswordButtonText => string.IsNullOrEmpty(Model.Password) ? Resources.UserPasswordInitialSetText : Resources.UserPasswordChangeText;

        public ICommand ShowPasswordEnterDialogCommand { get; }

        public IEnumerable<IParameterViewModel> ParameterViewModels => parameterViewModels.Value;

        public bool ShowParameters => userService.IsVisuAccessConfigurable(Model) && parameterViewModels.Value.Any();

        public bool WaitingForCommissioning { get => Get<bool>(); set { Set(value); RaisePropertyChanged(nameof(ShowConnectionHint)); } }

        public bool RemoteAccessEnabled
        {
            get => Model.RemoteAccessEnabled;
            set => UpdateRemoteAccess(Model.EmailAddress, value);
        }

        public string EmailAddress
        {
            get => Model.EmailAddress;
            set => UpdateRemoteAccess(value, Model.RemoteAccessEnabled);
        }

        /// <summary>
        /// A changed remote access reaches the device with the next commissioning only.
        /// </summary>
        public bool ShowConnectionHint => WaitingForCommissioning;

        public string CommissioningHintText { get => Get<string>(); set => Set(value); }

        public string PasswordComment
        {
            get => Model.PasswordComment;
            set => UpdateModel(() => Model.PasswordComment = value);
        }

        public bool ShowRemoteAccessArea => Model.IsUserInstaller;

        public ICommand SetupRemoteAccessCommand { get; }

        public ICommand RemoveRemoteAccessCommand { get; }

        #endregion

        /// <summary>
        /// Drops what was typed and not saved, and reads every value from the model again.
        /// </summary>
        public void UpdateDetailView()
        {
            pinCode = null;
            alarmPinCode = Model.AlarmPinCode;
            ErrorsContainer.ClearErrors(nameof(PinCode));
            ErrorsContainer.ClearErrors(nameof(AlarmPinCode));
            RaisePropertyChanged(string.Empty);
        }

        private bool IsBuiltInAdministrator => Model.IsUserAdmin && !Model.IsDeletable;

        private bool IsValidPin(string value) => string.IsNullOrEmpty(value) || (value.Length == PinLength && value.All(char.IsDigit));

        private void UpdatePinCode()
        {
            userService.UpdatePin(Model, PinCode);
            PinCode = null;
            PinCodeConsistently = false;
        }

        private async void ShowPasswordEnterDialog()
        {
            var password = await createPasswordDialog().ShowAsync();
            // Null is the dialog's cancel result.
            if (password != null)
            {
                userService.UpdateAndSavePassword(Model, password);
                RaisePropertyChanged(nameof(PasswordButtonText));
            }
        }

        private void RemoveRemoteAccess()
        {
            UpdateRemoteAccess(string.Empty, false);
            CommissioningHintText = Resources.InstallerRemoteAccessRemoved;
        }

        private void UpdateRemoteAccess(string emailAddress, bool enabled)
        {
            userService.UpdateRemoteAccess(Model, emailAddress, enabled);
            WaitingForCommissioning = true;
            CommissioningHintText = Resources.InstallerRemoteAccessNeedsCommissioning;
            RaisePropertyChanged(nameof(RemoteAccessEnabled));
            RaisePropertyChanged(nameof(EmailAddress));
        }

        private void UpdateModel(Action change)
        {
            change();
            userService.Update(Model);
            RaisePropertyChanged(string.Empty);
        }

        private bool HasAccessOn(int day) => Model.WeekDaysAccess != null && Model.WeekDaysAccess.Length > day && Model.WeekDaysAccess[day];

        /// <summary>
        /// The model's flags run from Monday (0) to Sunday (6).
        /// </summary>
        private void SetAccessOn(int day, bool value)
        {
            var days = new bool[DaysOfWeek];
            Model.WeekDaysAccess?.Take(DaysOfWeek).ToArray().CopyTo(days, 0);
            days[day] = value;
            UpdateModel(() => Model.WeekDaysAccess = days);
        }

        private static DateTime ToDateTime(TimeSpan? timeOfDay) => DateTime.Today + (timeOfDay ?? TimeSpan.Zero);

        private IZoneModel GetSecurityArea(UiTypeEnum uiType) =>
            zoneService.GetAllZones<IZoneModel>()?.FirstOrDefault(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea && zone.UiType == uiType);

        private bool IsInSecurityArea(UiTypeEnum uiType)
        {
            var zone = GetSecurityArea(uiType);
            return zone != null && userService.IsAssociated(Model, zone);
        }

        private void SetSecurityArea(UiTypeEnum uiType, bool value)
        {
            var zone = GetSecurityArea(uiType);
            if (zone == null || value == userService.IsAssociated(Model, zone))
            {
                return;
            }

            if (value)
            {
                userService.CreateAndSaveUserZoneAssociation(Model, zone);
            }
            else
            {
                userService.DeleteAndSaveUserZoneAssociation(Model, zone);
            }

            RaisePropertyChanged(string.Empty);
        }
    }
}
