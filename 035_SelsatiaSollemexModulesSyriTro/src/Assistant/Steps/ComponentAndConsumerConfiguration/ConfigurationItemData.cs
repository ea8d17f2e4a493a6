/*
 * Decides whether a service object can be configured, needs configuration and is already
 * configured. A component is configurable when its DTController parameter set holds a
 * component.DeviceCertificate parameter, and a physical device is configurable in all cases. A
 * component counts as configured when at least one enabled channel has an unfiltered connected
 * consumer or a sensor visualization, and a physical device when its credentials content is
 * non-empty. Overloads that take an id, or no repository, open a repository for that single call
 * and dispose it before returning.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// A service that provides determining the configuration state of a ServiceObject.
    /// </summary>
    internal class ConfigurationItemData : IConfigurationItemData, IMinimalConfiguration
    {
        private const string DualTecController = "DTController";
        private const string DeviceCertificate = "component.DeviceCertificate";

        private readonly IComponentService componentService;
        private readonly ISensorVisualizationService sensorVisualizationService;
        private readonly Lazy<IRepositoryFactory> repositoryFactory;
        private readonly IDualTecConnectionService dualTecConnectionService;

        /// <summary>
        /// Creates an instance of <see cref="ConfigurationItemData"/>
        /// </summary>
        /// <param name="repositoryFactory"></param>
        /// <param name="componentService"></param>
        /// <param name="sensorVisualizationService"></param>
        /// <param name="dualTecConnectionService"></param>
        public ConfigurationItemData(
            Lazy<IRepositoryFactory> repositoryFactory,
            IComponentService componentService,
            ISensorVisualizationService sensorVisualizationService,
            IDualTecConnectionService dualTecConnectionService)
        {
            this.repositoryFactory = repositoryFactory;
            this.componentService = componentService;
            this.sensorVisualizationService = sensorVisualizationService;
            this.dualTecConnectionService = dualTecConnectionService;
        }

        /// <inheritdoc/>
        public bool IsConfigurable(IServiceObject serviceObject)
        {
            if (serviceObject is IComponentModel component)
            {
                // A component without the certificate parameter is not configurable, even if it
                // has channels.
                return GetDeviceCertificateParameter(component) != null;
            }

            // Any other kind of service object, including null, is not configurable.
            return serviceObject is IPhysicalDeviceModel;
        }

        /// <inheritdoc/>
        public bool IsConfigurable(IIdObject id)
        {
            // The lookup and the check run inside one repository, which is disposed as soon as the
            // result is computed.
            return CallWithRepository(repository => IsConfigurable(repository.GetById<IServiceObject>(id)));
        }

        /// <inheritdoc/>
        public bool IsComponent(IIdObject id)
        {
            return CallWithRepository(repository => repository.GetById<IServiceObject>(id) is IComponentModel);
        }

        /// <inheritdoc/>
        public bool NeedsConfiguration(IServiceObject selectedItem)
        {
            if (selectedItem is IComponentModel component)
            {
                var hasDeviceCertificate = GetDeviceCertificateParameter(component) != null;
                // Missing slot definitions count as having no slots, so such a component never
                // needs configuration.
                var hasSlots = component.SlotDefinitions?.HasSlots() ?? false;
                return hasDeviceCertificate && hasSlots;
            }

            return false;
        }

        /// <inheritdoc/>
        public bool IsConfigured(IServiceObject selectedItem, IRepository repository)
        {
            if (selectedItem is IComponentModel component)
            {
                // Disabled channels are filtered out, so a component whose channels are all
                // disabled is treated as not configured.
                var channelsEnabled = componentService.GetChannels(component, repository).Where(channel => channel.Enabled);

                // Consider the component configured, if any channel is connected or any SensorVisualisation is configured.
                if (!channelsEnabled.Any(channel => ChannelConnected(channel, repository) || SensorVisualizationActive(channel, repository)))
                {
                    return false;
                }
            }

            // Components that passed the channel check, and any object that is not a physical
            // device, count as configured here; a physical device with null or empty credentials
            // content does not.
            return !(selectedItem is IPhysicalDeviceModel physicalDevice) || !string.IsNullOrEmpty(physicalDevice.DeviceCredentialsContent);
        }

        /// <inheritdoc/>
        public bool IsConfigured(IServiceObject selectedItem)
        {
            return CallWithRepository(repository => IsConfigured(selectedItem, repository));
        }

        private T CallWithRepository<T>(Func<IRepository, T> runAction)
        {
            // The using declaration disposes the repository right after runAction returns, so the
            // result must not depend on the repository being open later.
            using var repository = repositoryFactory.Value.CreateRepository();
            return runAction.Invoke(repository);
        }

        private IParameterModel GetDeviceCertificateParameter(IComponentModel component)
        {
            return component.GetParameterSetParameter(DualTecController, DeviceCertificate);
        }

        private bool SensorVisualizationActive(IChannelModel channel, IRepository repository)
        {
            var configuredSensorVisualizations = sensorVisualizationService.GetSensorVisualizations(channel, repository);

            if (configuredSensorVisualizations == null)
            {
                return false;
            }

            // A null result from the service is handled like an empty list.
            return configuredSensorVisualizations.Any();
        }

        private bool ChannelConnected(IChannelModel channel, IRepository repository)
        {
            var componentsConnectedConsumers = dualTecConnectionService.GetConnectedConsumers(channel, repository, out var filterPredicate);

            // Consumers matching the returned filter predicate are ignored; for example, two
            // connected consumers that both match it leave the channel unconnected.
            return componentsConnectedConsumers != null && componentsConnectedConsumers.Any(consumer => !filterPredicate(consumer));
        }
    }
}
