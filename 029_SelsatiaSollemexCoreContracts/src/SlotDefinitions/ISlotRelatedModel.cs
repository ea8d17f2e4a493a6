/*
 * Marks a model that refers to a slot by its id.
 */
namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotRelatedModel
   {
      string          SlotId { get; }
   }
}
