/*
 * Holds the configuration of an alarm system sub device as typed properties, each read and written
 * through the Get/Set storage inherited from SubDeviceModel instead of its own fields. The
 * constructor seeds most of them with defaults for sirens, alarm types and their pin codes,
 * vital-entry time slots, display formats, communication channels and language. Create-device
 * operations, such as the alarm system one in this module, can then overwrite values like
 * SystemLanguage and update the model in the repository.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using TimeSpan = System.TimeSpan;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class AlarmSystemSubDeviceModel : SubDeviceModel, IAlarmSystemSubDeviceModel
    {
        /// <summary>
        /// Both arguments go straight to SubDeviceModel; the body only assigns defaults through the
        /// same property setters later callers use, so defaults are stored exactly like user-set
        /// values.
        /// </summary>
        public AlarmSystemSubDeviceModel(IIdObject idObject, Func<IParameterSetsModel> parameterSetsCreator)
            : base(idObject, parameterSetsCreator)
        {
            // A fresh GsmConfiguration per instance makes the property non-null right after
            // construction and keeps sub devices from sharing one configuration object.
            GsmConfiguration = new GsmConfiguration();
            // Siren defaults: outdoor acoustic duration 20, outdoor optical duration 3 and indoor
            // acoustic duration 10; optical confirmation and indoor pre-alarm use start off, the
            // away-armed indoor siren starts on.
            AlertingOutDoorSireneAcousticSignalDuration = 20;
            AlertingOutDoorSireneOpticalSignalDuration = 3;
            AlertingOutDoorSireneOpticalConfirmation = false;
            AlertingInDoorSireneAcousticSignalDuration = 10;
            AlertingInDoorSireneIsAwayArmed = true;
            AlertingInDoorSireneIsUsedForPreAlarm = false;

            // Fire, panic and medical alarms start enabled and the vital alarm disabled;
            // FwdToOtherSaLoudnessType starts at Loud.
            FireAlarmActivated = true;
            PanicAlarmActivated = true;
            MedicalAlarmActivated = true;
            VitalAlarmActivated = false;
            FwdToOtherSaLoudnessType = TypeEventForwardingLoudnessType.Loud;

            // Each alarm type gets its own default pin code string, including VitalAlarmPinCode
            // even though the vital alarm starts deactivated.
            FireAlarmPinCode = "112";
            PanicAlarmPinCode = "110";
            MedicalAlarmPinCode = "777";
            VitalAlarmPinCode = "111";

            // Two slots by default, the non-zero case described on the property.
            NumberOfVitalEntriesTimeSlots = 2;

            // Windows are built with TimeSpan(hours, minutes, seconds), giving 07:00–09:00,
            // 12:00–14:00 and 17:00–19:00; the third pair is filled in as well.
            FirstVitalStartTime = new TimeSpan(7, 0, 0);
            FirstVitalEndTime = new TimeSpan(9, 0, 0);
            SecondVitalStartTime = new TimeSpan(12, 0, 0);
            SecondVitalEndTime = new TimeSpan(14, 0, 0);
            ThirdVitalStartTime = new TimeSpan(17, 0, 0);
            ThirdVitalEndTime = new TimeSpan(19, 0, 0);

            // Both siren paths for the panic alarm start active, time shows in 24-hour form with
            // European dates, and manual time setting at the keypad is off.
            PanicAlarmByIndoorSirenActive = true;
            PanicAlarmByOutdoorSirenActive = true;
            TimeDisplayFormat = TimeFormatType.TwentyFourHours;
            DateDisplayFormat = DateFormatType.European;
            ManualTimeSettingAtKeypad = false;
            // These texts start as empty strings rather than unset, so readers get a non-null
            // value.
            CompanyName = string.Empty;
            TelephoneNumber = string.Empty;
            ExternalCallPrefix = string.Empty;
            // Bypass starts on; of the communication channels only Ethernet starts active, PSTN
            // and GSM start off.
            BypassActive = true;
            ActivatePstn = false;
            ActivateGsm = false;
            ActivateEth = true;
            // AdditionalCreateDeviceOperationAlarmSystem replaces this en-US default when an alarm
            // sub device is created, falling back to en-GB there.
            SystemLanguage = "en-US";
            // Even if the default is true we need to set the value to ensure that the download of the alarm system works as expected (WP-25592)
            UseRFFrequenceHopping = true;
        }

        /// <summary>
        /// Not assigned by the constructor, like UseKnx and VdsConformity, so its initial value is
        /// whatever the base Get returns for a property never set.
        /// </summary>
        public string HardwareId
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Assigning here replaces the instance created in the constructor.
        /// </summary>
        public IGsmConfiguration GsmConfiguration
        {
            get { return Get<IGsmConfiguration>(); }
            set { Set(value); }
        }

        public bool UseKnx
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool VdsConformity
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string CompanyName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string TelephoneNumber
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Vital entries time are 0 or 2 time slots
        /// every time slot has a start and a stop time so 2 time slots equals 4 time instances
        /// </summary>
        public int NumberOfVitalEntriesTimeSlots
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public bool PanicAlarmByOutdoorSirenActive
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool PanicAlarmByIndoorSirenActive
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool BypassActive
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ManualTimeSettingAtKeypad
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public TimeFormatType TimeDisplayFormat
        {
            get { return Get<TimeFormatType>(); }
            set { Set(value); }
        }

        public DateFormatType DateDisplayFormat
        {
            get { return Get<DateFormatType>(); }
            set { Set(value); }
        }

        public string SystemLanguage
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool UseRFFrequenceHopping
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The six vital time properties form three start/end pairs, first to third, and each
        /// getter and setter handles its value on its own.
        /// </summary>
        public TimeSpan ThirdVitalEndTime
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        public TimeSpan ThirdVitalStartTime
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        public TimeSpan SecondVitalEndTime
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        public TimeSpan SecondVitalStartTime
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        public TimeSpan FirstVitalEndTime
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        public TimeSpan FirstVitalStartTime
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        public TypeEventForwardingLoudnessType FwdToOtherSaLoudnessType
        {
            get { return Get<TypeEventForwardingLoudnessType>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Durations are plain ints; this class gives them no unit.
        /// </summary>
        public int AlertingOutDoorSireneAcousticSignalDuration
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public int AlertingOutDoorSireneOpticalSignalDuration
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public bool AlertingOutDoorSireneOpticalConfirmation
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public int AlertingInDoorSireneAcousticSignalDuration
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public bool AlertingInDoorSireneIsAwayArmed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool AlertingInDoorSireneIsUsedForPreAlarm
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool FireAlarmActivated
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool PanicAlarmActivated
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool MedicalAlarmActivated
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool VitalAlarmActivated
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Pin codes are strings, so leading zeros and digit sequences are kept as entered.
        /// </summary>
        public string FireAlarmPinCode
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string PanicAlarmPinCode
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string MedicalAlarmPinCode
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string VitalAlarmPinCode
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string ExternalCallPrefix
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool ActivateGsm
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ActivatePstn
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ActivateEth
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
    }
}
