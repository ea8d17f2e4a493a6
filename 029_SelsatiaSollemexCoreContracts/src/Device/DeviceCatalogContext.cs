/*
 * Lists device catalog contexts, such as the default, library, project and function variants.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum DeviceCatalogContext
   {
      Default,
      SyriTroDeviceAndComponents,
      SyriTroFunctions,
      Library,
      LibraryDefault,
      Project,
      ProjectFunction,
      SyriTroDevices
   }
}
