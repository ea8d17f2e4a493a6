namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Prism.Events;
    using System.Linq;

    /// <summary>
    /// Represents the viewmodel for device sub components
    /// </summary>
    public class DeviceSubComponentViewModel : CatalogItemViewModelBase, IDeviceSubComponentViewModel, IDragDropInfo, IDragSource
    {
        private readonly ITransferObjectFactory transferObjectFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSubComponentViewModel" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="model">The device subcomponent model.</param>
        /// <param name="visualizationIconResolver">The visualization icon resolver.</param>
        /// <param name="localizationService">To get localized namen.</param>
        /// <param name="transferObjectFactory">The drag and drop transfer object factory.</param>
        /// <param name="componentOrderInfoProvider">The order information provider.</param>
        public DeviceSubComponentViewModel(
            IPackageComponentModel parent,
            IPackageSubComponentModel model,
            IVisualizationIconResolver visualizationIconResolver,
            ILocalizationService localizationService,
            ITransferObjectFactory transferObjectFactory,
			IEventAggregator eventAggregator,
			IComponentOrderInfoProvider componentOrderInfoProvider) : base(eventAggregator)
        {
            this.transferObjectFactory = transferObjectFactory;
            this.Model = model;
            this.IconResource = visualizationIconResolver.GetIconResourceKey(model.DefaultIcon);

            // The cast assumes the parent also implements IPackageModelBase. If it does not, the
            // cast throws.
            var subComponentModel = localizationService.GetPackageSubComponentModel(((IPackageModelBase)parent).TypeUrn, model);
            // When no localized entry exists, the model's own name is used, so ProductName and
            // Name are never taken from a missing localization.
            var localizedProductName = subComponentModel?.Name
                                       ?? this.Model.Name;
            this.ProductName = localizedProductName;

            this.Name = localizedProductName;
            this.OrderTemplate = componentOrderInfoProvider.CreateOrderTemplate(model);
            this.ShowOrderTemplate = !string.IsNullOrWhiteSpace(this.OrderTemplate);
            this.OrderInformation = componentOrderInfoProvider.GetOrderInformation(model);
            // Any() assumes GetOrderInformation never returns null.
            this.ShowOrderInformation = this.OrderInformation.Any();
            // The product name is padded numerically to width 3 so that, for example, "Item 10"
            // sorts after "Item 9" rather than before it.
            this.SortableValue = NumericSortingHelper.PatchText(this.ProductName, 3);
            // The automation id combines the parent and child type URNs, so it stays distinct when
            // the same subcomponent type appears under different parents.
            this.AutomationId = parent.TypeUrn + "-" + model.TypeUrn;
        }

        /// <summary>
        /// Gets the model name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the firmware suffix.
        /// </summary>
        public string FirmwareSuffix => null;

        /// <summary>
        /// Gets the component model.
        /// </summary>
        public IPackageSubComponentModel Model { get; }

        /// <summary>
        /// Gets the item sorting based on source type.
        /// </summary>
        public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.Alphabetical;

        /// <summary>
        /// Gets the type of the system urn.
        /// </summary>
        public SystemTypeEnum SystemType => this.Model.SystemType;

        /// <summary>
        /// Gets the icon resource.
        /// </summary>
        public string IconResource { get; }

        /// <summary>
        /// Gets message text for dragdrop.
        /// </summary>
        public string DragDropMessage => this.Name;

        /// <summary>
        /// Creates the transfer object needed for drag and drop operations.
        /// </summary>
        /// <returns>An <see cref="ITransferObject"/> object containing drag and drop information.</returns>
        public ITransferObject CreateTransferObject()
        {
            // The drop target receives the package id and type URN and can rebuild the
            // subcomponent from them.
            return this.transferObjectFactory.Create(this.Name, this.Model.PackageId, this.Model.TypeUrn);
        }
    }
}
