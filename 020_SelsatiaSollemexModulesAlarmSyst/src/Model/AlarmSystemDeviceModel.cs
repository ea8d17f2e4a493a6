/*
 * Alarm-system device settings built on the shared device model. The constructor passes the id
 * object to the base class and marks the system type as alarm. It then gives every setting except
 * HardwareId a default value. All properties stay publicly settable afterwards, so callers can
 * override any default.
 */
using System;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Core.Contracts;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
  public class AlarmSystemDeviceModel : SelsatiaDeviceModel, IAlarmSystemDeviceModel
  {
    public AlarmSystemDeviceModel(IIdObject idobject) : base(idobject)
    {
      SystemType = SystemTypeEnum.Alarm;

      // Each device gets its own new GsmConfiguration, so two models share one only if a caller
      // assigns the same object to both.
      GsmConfiguration = new GsmConfiguration();
      AlertingOutDoorSireneAcousticSignalDuration = 180;
      AlertingOutDoorSireneOpticalSignalDuration = 10;
      AlertingOutDoorSireneOpticalConfirmation = false;
      AlertingInDoorSireneAcousticSignalDuration = 10;
      AlertingInDoorSireneIsAwayArmed = true;
      FireAlarmActivated = true;
      PanicAlarmActivated = true;
      MedicalAlarmActivated = true;
      VitalAlarmActivated = true;
      AlarmForwardingActivated = true;
      AlarmForwardingOnlyAtKeypads = true;
      // PIN codes are stored as strings, so leading zeros are kept, and each alarm kind has its
      // own default.
      FireAlarmPinCode = "112";
      PanicAlarmPinCode = "110";
      MedicalAlarmPinCode = "777";
      VitalAlarmPinCode = "111";
      // The slot count starts at 2, while three start/end pairs are filled in below; this class
      // does not tie the count to the pairs.
      NumberOfVitalEntriesTimeSlots = 2;
      // Each slot time combines the date from the clock at construction with a fixed hour. For
      // example, the first slot runs from 19:00 to 21:00 on that day, and the second pair (07:00
      // to 09:00) falls earlier on the same date.
      FirstVitalStartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 19, 0,0);
      FirstVitalEndTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 21, 0, 0);
      SecondVitalStartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 7, 0, 0);
      SecondVitalEndTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9,0, 0); 
      ThirdVitalStartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0);
      ThirdVitalEndTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 14, 0, 0);
      PanicAlarmByIndoorSirenActive = true;
      PanicAlarmByOutdoorSirenActive = true;
    }

    /// <summary>
    /// HardwareId is the only property the constructor leaves unset, so it is null until assigned.
    /// </summary>
    public string HardwareId { get; set; }

    public GsmConfiguration GsmConfiguration { get; set; }
     
    public int NumberOfVitalEntriesTimeSlots { get; set; }

    public bool AlarmForwardingOnlyAtKeypads { get; set; }

    public bool PanicAlarmByOutdoorSirenActive { get; set; }

    public bool PanicAlarmByIndoorSirenActive { get; set; }

    public DateTime ThirdVitalEndTime { get; set; }

    public DateTime ThirdVitalStartTime { get; set; }

    public DateTime SecondVitalEndTime { get; set; }

    public DateTime SecondVitalStartTime { get; set; }

    public DateTime FirstVitalEndTime { get; set; }

    public DateTime FirstVitalStartTime { get; set; }

    public int AlertingOutDoorSireneAcousticSignalDuration { get; set; }

    public int AlertingOutDoorSireneOpticalSignalDuration { get; set; }  

    public bool AlertingOutDoorSireneOpticalConfirmation { get; set; }

    public int AlertingInDoorSireneAcousticSignalDuration { get; set; }

    public bool AlertingInDoorSireneIsAwayArmed { get; set; }

    public bool FireAlarmActivated { get; set; }

    public bool PanicAlarmActivated { get; set; }

    public bool MedicalAlarmActivated { get; set; }

    public bool VitalAlarmActivated { get; set; }

    public bool AlarmForwardingActivated { get; set; }

    public string FireAlarmPinCode { get; set; }

    public string PanicAlarmPinCode { get; set; }

    public string MedicalAlarmPinCode { get; set; }

    public string VitalAlarmPinCode { get; set; }
  }
}
