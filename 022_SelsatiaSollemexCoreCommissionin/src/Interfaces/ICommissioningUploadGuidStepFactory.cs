/*
 * Creates the upload guid step, bound to the given repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningUploadGuidStepFactory
    {
        IStep Create(IRepository repository);
    }
}
