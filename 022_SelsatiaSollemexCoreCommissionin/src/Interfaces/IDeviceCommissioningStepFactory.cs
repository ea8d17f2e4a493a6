/*
 * Creates, with no arguments, the device commissioning step.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDeviceCommissioningStepFactory
    {
        IStep Create();      
    }
}
