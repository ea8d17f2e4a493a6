/*
 * Takes the same current-configuration step as the NTP factory and creates the
 * set-device-configuration step.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ISetDeviceConfigurationStepFactory
    {
        IStep Create(IStep<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> getCurrentDeviceConfig);
    }
}
