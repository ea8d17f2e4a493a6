/*
 * Disposable worker that asynchronously updates hashes for a device id within a project.
 */
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IHashTableUpdater : IDisposable
    {
        Task Execute(IRepositoryWithNewItems repository, string deviceId, IIdObject projectModelId);
    }
}
