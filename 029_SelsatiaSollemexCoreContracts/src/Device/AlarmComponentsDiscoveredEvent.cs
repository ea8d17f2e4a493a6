/*
 * Prism pub/sub event that hands subscribers one integer count, fixed when its nested argument
 * object is constructed and read-only afterwards.
 */
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class AlarmComponentsDiscoveredEvent : PubSubEvent<AlarmComponentsDiscoveredEvent.AlarmComponentsDiscoveredEventArgs>
    {
        public class AlarmComponentsDiscoveredEventArgs : SelsatiaEventArgs
        {
            public AlarmComponentsDiscoveredEventArgs(int count)
            {
                Count = count;
            }

            public int Count { get; }
        }
    }
}
