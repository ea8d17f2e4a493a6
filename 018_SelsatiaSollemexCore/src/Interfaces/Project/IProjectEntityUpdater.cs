/*
 * A single void method taking the concrete IdObject type rather than an interface.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Interfaces.Project
{
    public interface IProjectEntityUpdater
    {
        void Update(IdObject projectId);
    }
}
