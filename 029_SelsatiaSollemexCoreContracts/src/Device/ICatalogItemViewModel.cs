/*
 * Describes a catalog entry: its visibility, whether it is usable, its sorting category and
 * sortable value, product name, system type, icon resource and automation identifier.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface ICatalogItemViewModel
   {
      bool IsVisible { get; }

      CatalogItemSortingEnum CatalogItemSorting { get; }

      bool IsUnusable { get; }

      string ProductName { get; }

      /// <summary>
      /// Gets the value for sorting purpose.
      /// </summary>
      string SortableValue { get; }

      SystemTypeEnum SystemType { get; }

      string IconResource { get; }

      string AutomationId { get; }
   }
}
