namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System;
    using System.ComponentModel;
    using Core.Contracts;
    using Core.Contracts.Device;
    using ConfigurationServiceClient.Contracts;
    using Types;

    /// <summary>
    /// System-wide alarm settings, with change notification for binding.
    /// </summary>
    public interface IAlarmSystemDeviceSetting: IServiceObject, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Obtains the AlertingOutDoorSireneAcousticSignalDuration for the Alarm System.
        /// </summary>
        int AlertingOutDoorSireneAcousticSignalDuration { get; set; }

        /// <summary>
        /// Obtains the AlertingOutDoorSireneOpticalSignalDuration for the Alarm System.
        /// </summary>
        int AlertingOutDoorSireneOpticalSignalDuration { get; set; }

        /// <summary>
        /// Obtains the AlertingOutDoorSireneOpticalConfirmation for the Alarm System.
        /// </summary>
        bool AlertingOutDoorSireneOpticalConfirmation { get; set; }

        /// <summary>
        /// Obtains the AlertingInDoorSireneAcousticSignalDuration for the Alarm System.
        /// </summary>
        int AlertingInDoorSireneAcousticSignalDuration { get; set; }

        /// <summary>
        /// Obtains the AlertingInDoorSireneIsAwayArmed for the Alarm System.
        /// </summary>
        bool AlertingInDoorSireneIsAwayArmed { get; set; }

        /// <summary>
        /// Obtains the AlertingInDoorSireneIsUsedForPreAlarm for the Alarm System.
        /// </summary>
        bool AlertingInDoorSireneIsUsedForPreAlarm { get; set; }

        /// <summary>
        /// Obtains the FireAlarmActivated for the Alarm System.
        /// </summary>
        bool FireAlarmActivated { get; set; }

        /// <summary>
        /// Obtains the PanicAlarmActivated for the Alarm System.
        /// </summary>
        bool PanicAlarmActivated { get; set; }

        /// <summary>
        /// Obtains the MedicalAlarmActivated for the Alarm System.
        /// </summary>
        bool MedicalAlarmActivated { get; set; }

        /// <summary>
        /// Obtains the VitalAlarmActivated for the Alarm System.
        /// </summary>
        bool VitalAlarmActivated { get; set; }

        /// <summary>
        /// Obtains the FireAlarmPinCode for the Alarm System.
        /// </summary>
        string FireAlarmPinCode { get; set; }

        /// <summary>
        /// Obtains the PanicAlarmPinCode for the Alarm System.
        /// </summary>
        string PanicAlarmPinCode { get; set; }

        /// <summary>
        /// Obtains the MedicalAlarmPinCode for the Alarm System.
        /// </summary>
        string MedicalAlarmPinCode { get; set; }

        /// <summary>
        /// Obtains the VitalAlarmPinCode for the Alarm System.
        /// </summary>
        string VitalAlarmPinCode { get; set; }

        /// <summary>
        /// Obtains the third lifesign End Time setting for the Alarm System.
        /// </summary>
        TimeSpan ThirdVitalEndTime { get; set; }

        /// <summary>
        /// Obtains the third lifesign Start Time setting for the Alarm System.
        /// </summary>
        TimeSpan ThirdVitalStartTime { get; set; }

        /// <summary>
        /// Obtains the second lifesign End Time setting for the Alarm System.
        /// </summary>
        TimeSpan SecondVitalEndTime { get; set; }

        /// <summary>
        /// Obtains the second lifesign Start Time setting for the Alarm System.
        /// </summary>
        TimeSpan SecondVitalStartTime { get; set; }

        /// <summary>
        /// Obtains the first lifesign End Time setting for the Alarm System.
        /// </summary>
        TimeSpan FirstVitalEndTime { get; set; }

        /// <summary>
        /// Obtains the first lifesign Start Time setting for the Alarm System.
        /// </summary>
        TimeSpan FirstVitalStartTime { get; set; }

        /// <summary>
        /// Obtains the Number of Vital Entries Time Slots for the Alarm System.
        /// </summary>
        int NumberOfVitalEntriesTimeSlots { get; set; }

        /// <summary>
        /// Obtains the PanicAlarmByOutdoorSirenActive for the Alarm System.
        /// </summary>
        bool PanicAlarmByOutdoorSirenActive { get; set; }

        /// <summary>
        /// Obtains the PanicAlarmByIndoorSirenActive for the Alarm System.
        /// </summary>
        bool PanicAlarmByIndoorSirenActive { get; set; }

        /// <summary>
        /// Obtains the Bypass setting for the Alarm System.
        /// </summary>
        bool BypassActive { get; set; }

        /// <summary>
        /// Obtains the ManualTimeSettingAtKeypad setting for the Alarm System.
        /// </summary>
        bool ManualTimeSettingAtKeypad { get; set; }

        /// <summary>
        /// Obtains the TimeDisplayFormat for the Alarm System.
        /// </summary>
        TimeFormatType TimeDisplayFormat { get; set; }

        /// <summary>
        /// Obtains the DateDisplayFormat for the Alarm System.
        /// </summary>
        DateFormatType DateDisplayFormat { get; set; }

        /// <summary>
        /// Obtains the ForewardingType for the Alarm System.
        /// </summary>
        TypeEventForwardingLoudnessType FwdToOtherSaLoudnessType { get; set; }

        /// <summary>
        /// Obtains the ExternalCallPrefix for the Alarm System.
        /// </summary>
        string ExternalCallPrefix { get; set; }

        /// <summary>
        /// Obtains whether or not GSM will be used.
        /// </summary>
        bool ActivateGsm { get; set; }

        /// <summary>
        /// Obtains whether or not PSTN will be used.
        /// </summary>
        bool ActivatePstn { get; set; }

        /// <summary>
        /// Obtains whether or not ETH will be used.
        /// </summary>
        bool ActivateEth { get; set; }

        /// <summary>
        /// Obtains the SystemLanguage for the Alarm System.
        /// </summary>
        string SystemLanguage { get; set; }

        /// <summary>
        /// Obtains whether or not use frequenz hopping.
        /// </summary>
        bool UseRFFrequenceHopping { get; set; }

        #endregion
    }
}
