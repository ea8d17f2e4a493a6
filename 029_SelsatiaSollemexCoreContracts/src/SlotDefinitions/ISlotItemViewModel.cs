/*
 * A read-only view of one slot row: name, group name, sort value, visibility, and the host and
 * slot it represents.
 */
namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotItemViewModel
   {
      string              Name { get; }
      string              GroupName { get; }
      string              SortableValue { get; }
      bool                IsVisible { get; }

      ISlotHostModel       SlotHostModel { get; }
      ISlotModelBase SlotModel { get; }
   }
}
