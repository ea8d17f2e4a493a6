namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.ComponentModel;
    using System.Windows.Input;
    using Contracts;

    /// <summary>
    /// Alert settings for the alarm system, including sirens and alarm forwarding; validation
    /// errors are reported through INotifyDataErrorInfo.
    /// </summary>
    public interface IAlertSettingsViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        IAlarmSystemDeviceSetting Model { get; }

        ICommand SaveCommand { get; }

        /// <summary>
        /// Durations of the acoustic and optical siren signals.
        /// </summary>
        int AlertingOutDoorSireneAcousticSignalDuration { get; set; }

        int AlertingOutDoorSireneOpticalSignalDuration { get; set; }

        int AlertingInDoorSireneAcousticSignalDuration { get; set; }

        bool AlarmForwardingActive { get; set; }

        bool AlarmForwardingOnlyAtKeypads { get; set; }

        /// <summary>
        /// Refreshes the displayed values from Model.
        /// </summary>
        void UpdateAlertSettingsView();
    }
}
