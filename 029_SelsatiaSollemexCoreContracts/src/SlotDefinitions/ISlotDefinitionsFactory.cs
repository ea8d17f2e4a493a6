/*
 * Turns a package's slot definitions into a slot definitions model.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotDefinitionsFactory
   {
      ISlotDefinitionsModel CreateSlotDefinitionsModel(IPackageSlotsDefinitionsModel packageSlotsDefinitions);
   }
}
