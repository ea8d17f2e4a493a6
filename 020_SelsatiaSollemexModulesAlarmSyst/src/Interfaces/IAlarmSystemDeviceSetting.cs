/*
 * Contract for the alarm system's device-wide settings: siren durations and behaviour, which alarm
 * kinds are active with their PIN codes, vital check time windows, bypass options, keypad date and
 * time display, event forwarding, and which communication paths are enabled. As an
 * INotifyPropertyChanged, an implementation raises PropertyChanged for bindable properties. The
 * interface sets no ranges or formats; limits on durations, PIN strings or times belong to
 * implementations.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmSystemDeviceSetting : IServiceObject, INotifyPropertyChanged
    {
        int AlertingOutDoorSireneAcousticSignalDuration { get; set; }
        int AlertingOutDoorSireneOpticalSignalDuration { get; set; }
        bool AlertingOutDoorSireneOpticalConfirmation { get; set; }
        int AlertingInDoorSireneAcousticSignalDuration { get; set; } 
        bool AlertingInDoorSireneIsAwayArmed { get; set; } 
        bool AlertingInDoorSireneIsUsedForPreAlarm { get; set; } 
        bool FireAlarmActivated { get; set; } 
        bool PanicAlarmActivated { get; set; }
        bool MedicalAlarmActivated { get; set; }
        bool VitalAlarmActivated { get; set; }
        string FireAlarmPinCode { get; set; } 
        string PanicAlarmPinCode { get; set; }
        string MedicalAlarmPinCode { get; set; }
        string VitalAlarmPinCode { get; set; }
        /// <summary>
        /// Up to three vital check windows, each a start and end TimeSpan pair; nothing here ties
        /// them to NumberOfVitalEntriesTimeSlots or requires the start to come before the end.
        /// </summary>
        TimeSpan ThirdVitalEndTime { get; set;}
        TimeSpan ThirdVitalStartTime { get; set;}
        TimeSpan SecondVitalEndTime { get; set;}
        TimeSpan SecondVitalStartTime { get; set;}
        TimeSpan FirstVitalEndTime { get; set;}
        TimeSpan FirstVitalStartTime { get; set;}
        /// <summary>
        /// The interface does not limit this count to the three start and end pairs declared above.
        /// </summary>
        int NumberOfVitalEntriesTimeSlots { get; set; }  
        bool PanicAlarmByOutdoorSirenActive { get; set; }  
        bool PanicAlarmByIndoorSirenActive { get; set; }  
        bool BypassActive { get; set; }  
        bool ChannelBypassActive { get; set; }
        bool ManualTimeSettingAtKeypad { get; set; }  
        TimeFormatType TimeDisplayFormat { get; set; }  
        DateFormatType DateDisplayFormat { get; set; }  
        TypeEventForwardingLoudnessType FwdToOtherSaLoudnessType { get; set; }
        string ExternalCallPrefix { get; set; }  
        bool ActivateGsm { get; set; }  
        bool ActivatePstn { get; set; }  
        bool ActivateEth { get; set; }  
        string SystemLanguage { get; set; }  
        bool UseRFFrequenceHopping { get; set; }
    }
}
