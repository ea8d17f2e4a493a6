/*
 * Lists the selection modes that SetContext on a data point context accepts.
 */
namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public enum DataPointSelectionType
   {
      SingleSet,
      SingleUpdate,
      MultipleSelection,
      NoSelection
   }
}
