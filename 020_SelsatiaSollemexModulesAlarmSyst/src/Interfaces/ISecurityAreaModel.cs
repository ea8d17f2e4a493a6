/*
 * Security area settings, extending a zone with arming, delay, pre-alarm, pet immunity and
 * two-trigger options plus event selection for external detectors.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface ISecurityAreaModel : IZoneModel, ISupportSpecificEventing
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
        /// Events chosen for external detectors, held as strings in a deferred-eventing collection
        /// beside the ExternalDetectors flag.
        /// </summary>
        IDeferredEventingObservableCollection<string> SelectedEventsForExternalDetectors { get; set; }
    }
}
