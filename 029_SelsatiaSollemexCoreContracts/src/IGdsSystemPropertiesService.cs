/*
 * Asynchronously fetches system properties for a device from the URL of its device description.
 */
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IGdsSystemPropertiesService
    {
        Task<IGdsSystemProperties> GetAsync(Uri deviceDescriptionUrl);
    }
}
