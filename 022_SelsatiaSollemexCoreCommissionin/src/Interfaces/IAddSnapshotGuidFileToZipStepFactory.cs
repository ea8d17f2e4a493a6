/*
 * Creates a step from another step that yields the Obvobex project stream, together with a
 * repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IAddSnapshotGuidFileToZipStepFactory
    {
        IStep Create(IStep<System.IO.Stream> obvobexProjectStream, IRepository repository);
    }
}
