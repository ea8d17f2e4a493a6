/*
 * Result of the unconnectables check: unmatched actuator components, unmatched consumer channels,
 * and whether any sensor channel was seen. Setters are assembly-internal.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer {
    using System.Collections.Generic;
    using Sollemex.Core.Contracts.SlotDefinitions;
    using Sollemex.Core.Contracts.Channel;

    internal class UnconnectablesResult : IUnconnectablesResult {
        public IEnumerable<IChannelviewModel> Consumers { get; internal set; }

        public IEnumerable<ISlotHostModel> Actuators { get; internal set; }

        public bool ContainsSensor { get; internal set; }
    }
}
