/*
 * Lists the sorting categories a catalog item view model reports.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum CatalogItemSortingEnum
   {
      Device,
      Standard,
      Group,
      Default,
      CatalogItem,
      CatalogExpanderItem,
      Value,
      Alphabetical
   }
}
