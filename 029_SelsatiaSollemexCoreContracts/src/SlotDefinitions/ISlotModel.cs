namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   /// <summary>
   /// A single (not merged) slot of the slot definitions.
   /// </summary>
   public interface ISlotModel : ISlotModelBase
   {
   }
}
