/*
 * Outcome of a firmware upload: cancelled, or whether the device resets itself or needs a reset.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer
{
    public enum FirmwareUploadResult
    {
        Cancelled,

        ResetImplicitly,

        ResetNeeded
    }
}
