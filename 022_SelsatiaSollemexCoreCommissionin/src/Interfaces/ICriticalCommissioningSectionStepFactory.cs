/*
 * Creates, with no arguments, the step for the critical commissioning section.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICriticalCommissioningSectionStepFactory
    {
        IStep Create();      
    }
}
