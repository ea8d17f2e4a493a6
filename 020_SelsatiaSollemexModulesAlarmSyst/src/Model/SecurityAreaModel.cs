/*
 * Zone model for a security area with arming, delay, pre-alarm, two-trigger and detector options.
 * Every option except the external-detector event list is read and written through the base
 * class's Get and Set, so its storage and any change handling come from that base. The event list
 * is a plain auto-property that starts as an empty collection and bypasses Get and Set. Replacing
 * it through its setter therefore does not go through the base class either.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class SecurityAreaModel : ZoneModel, ISecurityAreaModel
    {
        public SecurityAreaModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public bool StayArmed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public int PreAlarmDuration
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool Inevitability
        {
            get => Get<bool>();
            set => Set(value);
        }

        public int Delay
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool PetImmunity
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool TwoTrigger
        {
            get => Get<bool>();
            set => Set(value);
        }

        public int TwoTriggerTime
        {
            get => Get<int>();
            set => Set(value);
        }

        public int ArmingOrder
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool ExternalDetectors
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Created empty per instance, so a new area never exposes a null list unless a caller
        /// assigns one.
        /// </summary>
        public IDeferredEventingObservableCollection<string> SelectedEventsForExternalDetectors { get; set; } = new DeferredEventingObservableCollection<string>();
    }
}
