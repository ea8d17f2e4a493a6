/*
 * An operation choice for a slot: its id and its display name.
 */
namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotTableOperationItemViewModel
   {
      string Id { get; }
      string DisplayName { get; }
   }
}
