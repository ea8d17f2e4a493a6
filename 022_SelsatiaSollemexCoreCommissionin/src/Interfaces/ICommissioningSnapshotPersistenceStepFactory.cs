/*
 * Creates the snapshot persistence step from a step that yields the Obvobex project stream,
 * together with a repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningSnapshotPersistenceStepFactory
    {
        IStep Create(IStep<Stream> obvobexProjectStream, IRepository repository);
    }
}
