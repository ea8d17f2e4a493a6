/*
 * Creates, with no arguments, the device-specific validation step.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDeviceSpecificValidationStepFactory
    {
        IStep Create();
    }
}
