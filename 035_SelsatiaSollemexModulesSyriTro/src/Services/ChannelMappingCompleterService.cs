/*
 * Brings a project's channel mappings in line with its functions in two passes. First, each
 * function under the project's channel views is handed to the function service together with its
 * first associated channel and first associated physical device's id, so a mapping can be created.
 * Then every channel mapping child of the project is handed to the mapping service, which may
 * delete it. The overload without a project uses the currently opened project.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class ChannelMappingCompleterService : IChannelMappingCompleterService
    {
        private readonly IFunctionService functionService;
        private readonly IChannelMappingService channelMappingService;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public ChannelMappingCompleterService(IFunctionService functionService,
            IChannelMappingService channelMappingService, ICurrentProjectProvider currentProjectProvider)
        {
            this.functionService = functionService;
            this.channelMappingService = channelMappingService;
            this.currentProjectProvider = currentProjectProvider;
        }

        /// <summary>
        /// The mapping list is fetched only after the creation loop, so mappings created in the
        /// first pass are also checked in the deletion pass.
        /// </summary>
        public void CompleteChannelMappings(IProjectModel projectModel, IRepository repository)
        {
            foreach (var function in GetFunctions(projectModel, repository))
            {
                functionService.CreateChannelMappingIfFeaturesMatchesAndConnnectionDoesNotExist(
                    function, GetAssociatedChannel(function, repository),
                    GetAssociatedDeviceId(function, repository), repository);
            }

            foreach (var cm in GetChannelMappings(projectModel, repository))
            {
                channelMappingService.DeleteChannelMappingIfUnconnected(cm, repository);
            }
        }

        public void CompleteChannelMappings(IRepository repository)
        {
            CompleteChannelMappings(currentProjectProvider.GetCurrentOpenedProject(), repository);
        }

        private static IFunctionModel[] GetFunctions(IProjectModel projectModel, IRepository repository)
        {
            // Snapshot as an array so repository changes made by the service calls do not disturb
            // the loop; a null collection becomes an empty array.
            return repository.GetChildCollection<IFunctionModel>(projectModel, QualifiedName.ChannelViews)
                ?.ToArray() ?? new IFunctionModel[0];
        }

        private static IChannelModel GetAssociatedChannel(IFunctionModel function, IRepository repository)
        {
            // Passes null to the service when the function has no associated channel.
            return repository.GetAssociatedEntities<IChannelModel>(function, QualifiedName.Channels).FirstOrDefault();
        }

        private static IIdObject GetAssociatedDeviceId(IFunctionModel function, IRepository repository)
        {
            var physicalDeviceModels = repository.GetAssociatedEntities<IPhysicalDeviceModel>(function, QualifiedName.ChannelViewsToPhysicalDevices);
            // A null association result and an empty one both lead to a null device id.
            if (physicalDeviceModels == null)
            {
                return null;
            }

            return physicalDeviceModels.FirstOrDefault()?.Id;
        }

        private static IChannelMappingModel[] GetChannelMappings(IProjectModel projectModel, IRepository repository)
        {
            // Null becomes an empty array, so a project without mappings skips the deletion pass.
            return repository.GetChildCollection<IChannelMappingModel>(projectModel, QualifiedName.ChannelMappings)
                ?.ToArray() ?? new IChannelMappingModel[0];
        }
    }
}
