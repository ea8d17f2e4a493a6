/*
 * Declares the bindable alert-settings editor over a device setting model. It covers siren signal
 * durations, alarm-forwarding flags and security-area assignments for manual alarms, with a save
 * command.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.ComponentModel;
    using System.Windows.Input;
    using Contracts;
    using Core.Contracts;

    /// <summary>
    /// INotifyDataErrorInfo lets the bound view show per-property validation errors alongside
    /// change notification.
    /// </summary>
    public interface IAlertSettingsViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        IAlarmSystemDeviceSetting Model { get; }

        ICommand SaveCommand { get; }

        int AlertingOutDoorSireneAcousticSignalDuration { get; set; }

        int AlertingOutDoorSireneOpticalSignalDuration { get; set; }

        int AlertingInDoorSireneAcousticSignalDuration { get; set; }

        bool AlarmForwardingActive { get; set; }

        bool AlarmForwardingOnlyAtKeypads { get; set; }

        /// <summary>
        /// Holds which tab of the alert settings is currently shown.
        /// </summary>
        int SelectedTabIndex { get; set; }

        /// <summary>
        /// Security areas (index 1 to 4, by SmartIndex) each manual alarm is assigned to; the
        /// commands toggle the assignment of the security area they get.
        /// </summary>
        bool[] SecurityAreaFireAlarm { get; }

        bool[] SecurityAreaPanicAlarm { get; }

        bool[] SecurityAreaVitalAlarm { get; }

        bool[] SecurityAreaMedicalAlarm { get; }

        ICommand ChangeSecurityAreaFireAlarmCommand { get; }

        ICommand ChangeSecurityAreaPanicAlarmCommand { get; }

        ICommand ChangeSecurityAreaVitalAlarmCommand { get; }

        ICommand ChangeSecurityAreaMedicalAlarmCommand { get; }

        IZoneModel MainSecurityArea { get; }

        IZoneModel SecurityArea2 { get; }

        IZoneModel SecurityArea3 { get; }

        IZoneModel SecurityArea4 { get; }

        /// <summary>
        /// Gives callers a way to make the view model refresh the alert settings view.
        /// </summary>
        void UpdateAlertSettingsView();
    }
}
