using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Runs on the project after every device of a commissioning run has finished without error.
    /// </summary>
    public interface IPostCommissioningOperation
    {
        void Perform(IRepository repository, IEnumerable<IPhysicalDeviceModel> devices);
    }
}
