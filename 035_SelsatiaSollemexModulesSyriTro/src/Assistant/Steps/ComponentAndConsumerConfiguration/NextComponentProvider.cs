/*
 * Supplies the matching rules for the base class's search for the next building zoom tile in the
 * assistant's configuration step. A tile matches when its item is configurable and the minimal
 * configuration does not yet report it as configured, so tiles that are already done are skipped.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General;

    /// <summary>
    /// Provides the next child of the building zoom.
    /// </summary>
    internal class NextComponentProvider : NextBuildingZoomTileProviderBase, INextComponentProvider
    {
        private readonly IMinimalConfiguration minimalConfiguration;
        private readonly IConfigurationItemData componentMetaData;

        /// <summary>
        /// Initializes a new instance of the <see cref="NextComponentProvider" /> class.
        /// </summary>
        /// <param name="minimalConfiguration"></param>
        /// <param name="orderedCollectionsService"></param>
        /// <param name="buildingFactory"></param>
        /// <param name="repositoryFactory"></param>
        /// <param name="componentMetaData"></param>
        public NextComponentProvider(IMinimalConfiguration minimalConfiguration,
            IOrderedCollectionProvider orderedCollectionsService, Lazy<IBuildingFactory> buildingFactory, IRepositoryFactory repositoryFactory,
            IConfigurationItemData componentMetaData)
            : base(orderedCollectionsService, buildingFactory, repositoryFactory)
        {
            this.minimalConfiguration = minimalConfiguration;
            this.componentMetaData = componentMetaData;
        }

        /// <inheritdoc />
        protected override bool IsMatch(IServiceObject selectedItem)
        {
            // Example: a component with a certificate parameter but no enabled channel that has a
            // consumer or visualization matches, while a physical device with credentials content
            // does not.
            return IsConfigurable(selectedItem) && !minimalConfiguration.IsConfigured(selectedItem);
        }

        /// <inheritdoc />
        protected override bool IsConfigurable(IServiceObject selectedItem)
        {
            // The configurable rule comes entirely from IConfigurationItemData.IsConfigurable.
            return componentMetaData.IsConfigurable(selectedItem);
        }
    }
}
