namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   /// <summary>
   /// References one slot that has been folded into a merged slot.
   /// </summary>
   public interface IContainedSlotModel
   {
      /// <summary>
      /// Unique identifier of the slot. Can be used to reference the slot (e.g. in ISlotHostModel.EnableSlot(...)).
      /// </summary>
      string Id { get; }
   }
}
