/*
 * Creates, with no arguments, the step that uploads device settings.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IUploadDeviceSettingsStepFactory
    {
        IStep Create();
    }
}
