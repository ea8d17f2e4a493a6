/*
 * Creates a step whose Result is the connection command result that carries the Gds
 * get-device-configuration response.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IGetDeviceConfigurationStepFactory
    {
        IStep<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> Create();
    }
}
