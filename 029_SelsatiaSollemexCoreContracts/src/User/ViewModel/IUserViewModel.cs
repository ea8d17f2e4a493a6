/*
 * Describes a user's view model: it exposes the user model, the name and logical name, PIN and
 * alarm PIN fields with hint texts, four security area flags, weekday and time-window access
 * settings, remote access settings and the commands that act on them. It also reports data errors
 * through INotifyDataErrorInfo and hosts weak event listeners, so a view can bind to it and show
 * validation results.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.User.ViewModel
{
    public interface IUserViewModel : INotifyDataErrorInfo, IWeakEventListenerHost, IListItemViewModel
    {
        string Name { get; set; }

        string LogicalName { get; set; }

        IUserModel Model { get; }

        ICommand RenameCommand { get; }

        ICommand UpdateCommand { get; }

        string PinCode { get; set; }

        bool PinCodeConsistently { get; set; }

        string PinCodeHintText { get; }

        bool ResetPinCode { get; set; }

        string AlarmPinCode { get; set; }

        int PinLength { get; }

        string AlarmPinHintText { get; }

        /// <summary>
        /// SelectedGroup has only a getter, so the group cannot be set through this contract.
        /// </summary>
        IUserGroupViewModel SelectedGroup { get; }

        bool MainSecurityAreaChecked { get; set; }

        bool SecurityArea2Checked { get; set; }

        bool SecurityArea3Checked { get; set; }

        bool SecurityArea4Checked { get; set; }

        string AccessCodeLabel { get; }

        bool PinIsReadOnly { get; }

        bool ShowInstallerSpecificHint { get; }

        IUserViewConfiguration ViewConfiguration { get; }

        ICollectionView FilteredGroups { get; }

        string GroupHeaderName { get; }

        /// <summary>
        /// The time restriction flag and the seven weekday flags can all be set; whether this
        /// section is visible is read from TimeRestrictedAccessVisible.
        /// </summary>
        bool TimeRestrictedAccessActive { get; set; }

        bool HasMondayAccess { get; set; }

        bool HasTuesdayAccess { get; set; }

        bool HasWednesdayAccess { get; set; }

        bool HasThursdayAccess { get; set; }

        bool HasFridayAccess { get; set; }

        bool HasSaturdayAccess { get; set; }

        bool HasSundayAccess { get; set; }

        /// <summary>
        /// Access times are DateTime values in two from/to pairs; the second pair comes with the
        /// settable SecondTimePeriodActive flag.
        /// </summary>
        DateTime AccessTimeFrom { get; set; }

        DateTime AccessTimeTo { get; set; }

        DateTime AccessTimeFrom2 { get; set; }

        DateTime AccessTimeTo2 { get; set; }

        bool SecondTimePeriodActive { get; set; }

        bool TimeRestrictedAccessVisible { get; }

        string MondayAbbreviation { get; }

        string TuesdayAbbreviation { get; }

        string WednesdayAbbreviation { get; }

        string ThursdayAbbreviation { get; }

        string FridayAbbreviation { get; }

        string SaturdayAbbrevation { get; }

        string SundayAbbreviation { get; }

        string PasswordButtonText { get; }

        ICommand ShowPasswordEnterDialogCommand { get; }

        ICommand UpdatePinCodeCommand { get; }

        string TestRunCode { get; }

        bool IsRenameAble { get; }

        bool IsUserAdmin { get; }

        bool IsLogicalNameRenameAble { get; }

        ISmartIndex SmartIndex { get; }

        /// <summary>
        /// ParameterViewModels is an IEnumerable, so callers can read it but cannot add to it
        /// through this contract.
        /// </summary>
        IEnumerable<IParameterViewModel> ParameterViewModels { get; }

        bool ShowParameters { get; }

        /// <summary>
        /// Remote access is described by settable flags and texts here, with commands further down
        /// to set it up and to remove it.
        /// </summary>
        bool WaitingForCommissioning { get; set; }

        bool RemoteAccessEnabled { get; set; }

        bool ShowConnectionHint { get; }

        string EmailAddress { get; set; }

        string CommissioningHintText { get; set; }

        string PasswordComment { get; set; }

        bool ShowRemoteAccessArea { get; }

        ICommand SetupRemoteAccessCommand { get; }

        ICommand RemoveRemoteAccessCommand { get; }

        void UpdateDetailView();
    }
}
