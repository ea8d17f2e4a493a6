/*
 * Asynchronously configures the given components over a stateful device connection, addressed by a
 * configuring-components URN and a package id, and returns one IResult.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfigureSpecificComponentsService
    {
        Task<IResult> Configure(string configuringComponentsUrn,
            IEnumerable<IConfigurableCommissioningComponent> components, string packageId, IStatefulDeviceConnection deviceConnection);
    }
}
