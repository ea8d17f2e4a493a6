/*
 * Decides whether to publish a ShowPropertyHintEvent by inspecting the location tree of the
 * current project in a repository. ValidateAndRaise either opens and disposes its own repository
 * or uses one the caller supplies. It publishes the event with true only when Validate succeeds.
 * Validate finds the project's root location and looks at its child buildings. For each building
 * it gathers the child locations and four kinds of associated entities through
 * ReceiveLocationDependencies.
 */
namespace Selsatia.Sollemex.Core.Ui.Eventing
{
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using Contracts.Buildings;
    using Contracts.Channel;
    using Contracts.Components;
    using Contracts.Device;
    using Contracts.Validation;
    using ConfigurationServiceClient.Contracts;
    using Prism.Events;
    using Universal.Types;

    public class ShowPropertyHintProvider : IEventAfterCreationProvider
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public ShowPropertyHintProvider(
            IRepositoryFactory repositoryFactory,
            IEventAggregator eventAggregator,
            ICurrentProjectProvider currentProjectProvider)
        {
            this.repositoryFactory = repositoryFactory;
            this.eventAggregator = eventAggregator;
            this.currentProjectProvider = currentProjectProvider;
        }

        public void ValidateAndRaise()
        {
            // The repository is created here and disposed when the call returns, so callers that
            // already hold one should use the overload that takes it.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                this.ValidateAndRaise(repository);
            }
        }

        public void ValidateAndRaise(IRepository repository)
        {
            if (this.Validate(repository))
            {
                // Nothing is published when validation fails, so the event is never sent with
                // false from here.
                this.eventAggregator.GetEvent<ShowPropertyHintEvent>().Publish(new ShowPropertyHintEventArgs(true));
            }
        }

        private bool Validate(IRepository repository)
        {
            // Builds the URI of the location collection under the current project id. The single
            // location model found there serves as the project root.
            var locationsUri = IdObject.GetChildCollectionUri(this.currentProjectProvider.GetCurrentProjectId().UriString, QualifiedName.Location);
            // SingleOrDefault yields null when the collection holds no location model and throws
            // when it holds more than one.
            var project = repository.GetCollection<IServiceObject>(locationsUri).OfType<ILocationModel>().SingleOrDefault();
            var buildings = repository.GetChildren<ILocationModel>(project, QualifiedName.Location).ToArray();

            if (buildings.Length == 1)
            {
                var building = buildings.Single();
                var dependencies = this.ReceiveLocationDependencies(repository, building);
                // Sums the sizes of the five dependency lists, counting a null list as zero. The
                // dictionary always has five entries, so Aggregate never runs on an empty
                // sequence. For example, one child location and nothing else gives a total of 1.
                var relevantDependenciesCount = dependencies.Select(dependency => dependency.Value?.Count() ?? 0).Aggregate((result, added) => result + added);

                if (relevantDependenciesCount == 1)
                {
                    var locations = dependencies[QualifiedName.Location];
                    // With a total of exactly one, the result is true when that one dependency is
                    // not a child location, or when it is a child location that has no children of
                    // its own.
                    return locations?.Any() != true || !repository.GetChildren<ILocationModel>(dependencies[QualifiedName.Location].SingleOrDefault(), QualifiedName.Location).Any();
                }

                return false;
            }

            foreach (var building in buildings)
            {
                var dependencies = this.ReceiveLocationDependencies(repository, building);
                return dependencies[QualifiedName.Location]?.Any() != true
                    && dependencies[QualifiedName.TypedElementsAndDevicesAssociation]?.Any() != true
                    && dependencies[QualifiedName.ComponentsAndTypedElementAssociation]?.Any() != true
                    && dependencies[QualifiedName.AlarmComponent]?.Any() != true
                    && dependencies[QualifiedName.LocationsAndChannelViewsAssociation]?.Any() != true;
            }

            return buildings.Length == 2;
        }

        /// <summary>
        /// Maps each of five qualified names to the building's child locations or to the entities
        /// associated with it under that name, exactly as the repository returns them.
        /// </summary>
        private IDictionary<QualifiedName, IEnumerable<IServiceObject>> ReceiveLocationDependencies(IRepository repository, ILocationModel location)
        {
            return new Dictionary<QualifiedName, IEnumerable<IServiceObject>>
            {
                { QualifiedName.Location, repository.GetChildren<ILocationModel>(location, QualifiedName.Location) },
                { QualifiedName.TypedElementsAndDevicesAssociation, repository.GetAssociatedEntities<IPhysicalDeviceModel>(location, QualifiedName.TypedElementsAndDevicesAssociation) },
                { QualifiedName.ComponentsAndTypedElementAssociation, repository.GetAssociatedEntities<IComponentModelBase>(location, QualifiedName.ComponentsAndTypedElementAssociation) },
                { QualifiedName.AlarmComponent, repository.GetAssociatedEntities<IAlarmComponentModel>(location, QualifiedName.AlarmComponent) },
                { QualifiedName.LocationsAndChannelViewsAssociation, repository.GetAssociatedEntities<IFunctionModel>(location, QualifiedName.LocationsAndChannelViewsAssociation) }
            };
        }
    }
}
