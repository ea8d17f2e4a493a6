/*
 * Lists the grouping categories that a catalog grouping item view model reports through its
 * Grouping property.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum DeviceCatalogGrouping
   {
      Knx,
      Dcs,
      Alarm,
      Sda,
      Display,
      Others,
      Visu,
      Gls,
      Room,
      KnxDevices,
      KnxSyriTroDevices,
      EldarDevices,
      KnxFunctions,
      KeysWithoutCentralFunctions
   }
}
