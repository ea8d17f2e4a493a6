/*
 * Lists the choices that a device pairing note can return.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum DevicePairNoteResult
   {
      Cancel,
      NoBackup,
      Backup,
      FirmwareSettings,
      GoToActionCenter,
      Start
   }
}
