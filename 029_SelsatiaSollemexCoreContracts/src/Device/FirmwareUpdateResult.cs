/*
 * Lists firmware update outcomes, including whether a device reset is needed.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum FirmwareUpdateResult
   {
      UserCancelled,
      ResetNotRequired,
      ResetNeeded,
      Unauthorized,
      Busy,
      Offline
   }
}
