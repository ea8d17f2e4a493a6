/*
 * Creates the NTP-to-project step from the step that fetches the current device configuration.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ISaveNtpToProjectStepFactory
    {
        IStep Create(IStep<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> getCurrentDeviceConfig);
    }}
