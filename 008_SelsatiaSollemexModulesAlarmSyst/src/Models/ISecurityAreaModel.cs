/*
 * Extends a zone with arming, delay, pre-alarm, two-trigger and external-detector settings for a
 * security area.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface ISecurityAreaModel : IZoneModel
    {
        bool StayArmed { get; set; }
        int PreAlarmDuration { get; set; }
        bool Inevitability { get; set; }
        int Delay { get; set; }
        bool PetImmunity { get; set; }
        bool TwoTrigger { get; set; }
        int TwoTriggerTime { get; set; }
        int ArmingOrder { get; set; }
        bool ExternalDetectors { get; set; }
        /// <summary>
        /// Holds event names as strings; the setter lets callers replace the whole collection as
        /// well as edit it.
        /// </summary>
        IDeferredEventingObservableCollection<string> SelectedEventsForExternalDetectors { get; set; }
    }
}
