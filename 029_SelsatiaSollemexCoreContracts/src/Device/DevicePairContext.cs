/*
 * Lists the contexts in which a device pairing takes place.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum DevicePairContext
   {
      General,
      Commissioning,
      Discovered
   }
}
