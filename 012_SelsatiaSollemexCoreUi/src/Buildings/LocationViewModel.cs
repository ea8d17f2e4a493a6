using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Prism.Events;
using ISmartIndexCalculator = Selsatia.Sollemex.Core.Contracts.Buildings.ISmartIndexCalculator;
using QN = Selsatia.Sollemex.Universal.Types.QualifiedName;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    /// <summary>
    /// The location tile that the building factory creates: its children are the view models the
    /// factory builds for the child locations and the associated items; the child locations alone
    /// form the ChildCollection that the drop rules of the base class read.
    /// </summary>
    public class LocationViewModel : LocationViewModelBase
    {
        private readonly Lazy<IViewModelCollection<IViewModel>> children;

        private IGhostPreviewCollection previewableChildren;

        public LocationViewModel(
            ILocationModel model,
            Lazy<IViewModelCollection<IViewModel>> children,
            IViewModelCreator<ILocationModel, ILocationViewModel> locationViewModelCreator,
            IActionMessage messageProvider,
            IEventAggregator eventAggregator,
            IZoneService zoneProvider,
            IBuildingAndDevicesViewConfiguration viewConfiguration,
            IMoveValidator moveValidator,
            IRepositoryFactory repositoryFactory,
            ISmartIndexCalculator smartIndexCalculator,
            IMoveRequestExecuter moveOperation,
            ILocationService locationService,
            IProductFactory productFactory,
            IFocusSelectionBuffer focusSelectionBuffer)
            : base(
                model,
                new Lazy<ILocationCollection>(() => CreateLocationCollection(model, repositoryFactory, locationViewModelCreator)),
                HasChildLocations(model, repositoryFactory),
                messageProvider,
                eventAggregator,
                zoneProvider,
                viewConfiguration,
                moveValidator,
                repositoryFactory,
                smartIndexCalculator,
                moveOperation,
                locationService,
                productFactory,
                focusSelectionBuffer)

        {
            this.children = children;
        }

        /// <summary>
        /// Created on first read and then reused, over the factory's children of every kind.
        /// </summary>
        public override IGhostPreviewCollection PreviewableChildren
        {
            get
            {
                if (this.previewableChildren == null)
                {
                    this.previewableChildren = new GhostPreviewCollection(this.children.Value);
                }

                return this.previewableChildren;
            }
        }

        /// <summary>
        /// A location without a child location collection is a leaf, as the building factory
        /// counts it for IsEndOfLocationTree.
        /// </summary>
        private static bool HasChildLocations(ILocationModel model, IRepositoryFactory repositoryFactory)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                return repository.GetChildCollection<ILocationModel>(model, QN.Location) != null;
            }
        }

        private static ILocationCollection CreateLocationCollection(ILocationModel model, IRepositoryFactory repositoryFactory, IViewModelCreator<ILocationModel, ILocationViewModel> locationViewModelCreator)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                return new LocationCollection((ModelCollection<ILocationModel>)repository.GetChildCollection<ILocationModel>(model, QN.Location), locationViewModelCreator);
            }
        }
    }
}
