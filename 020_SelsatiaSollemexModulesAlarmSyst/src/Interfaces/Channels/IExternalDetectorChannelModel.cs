/*
 * Channel model for external detectors that adds nine string settings to IChannelModel, one per
 * alarm kind. IAs2ConfigParser.SerializeExternalDetectors takes it together with a list of
 * selected event names.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels
{
    using Selsatia.Sollemex.Core.Contracts;

    public interface IExternalDetectorChannelModel : IChannelModel
    {
        string BurglarAlarm { get; set; }

        string BurglarAlarmAwayArmed { get; set; }

        string MedicalAlarm { get; set; }

        string PanicAlarm { get; set; }

        string VitalityConfirmation { get; set; }

        string SabotageAlarm { get; set; }

        string TechnicalAlarm { get; set; }

        string TechnicalUrgentAlarm { get; set; }

        string FireAlarm { get; set; } 
    }
}
