/*
 * Creates a host's slot parameters from that host's slot definitions.
 */
namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotParameterFactory
   {
      void CreateSlotParameterFromSlotDefinitions(ISlotHostModel slotHostModel);
   }
}
