/*
 * Completes channel mappings in a repository, either scoped to a given project model or across the
 * repository alone.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public interface IChannelMappingCompleterService
    {
        void CompleteChannelMappings(IProjectModel projectModel, IRepository repository);

        void CompleteChannelMappings(IRepository repository);
    }
}
