/*
 * One consumer row in the slot table: a display name and the connectable channel it wraps.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotTableConsumerViewModel
   {
      string DisplayName { get; }
      ISlotConnectableChannel SlotConnectableChannel { get; }
   }
}
