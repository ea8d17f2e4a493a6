namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Prism.Events;

    /// <summary>
    /// Represents the viewmodel for discovered alarm components
    /// </summary>
    public class DiscoveredAlarmComponentViewModel : CatalogItemViewModelBase, IDiscoveredAlarmComponentViewModel, IDragDropInfo, IDragSource
    {
        private readonly IAlarmHardwareId hardwareId;
        private readonly ITransferObjectFactory transferObjectFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredAlarmComponentViewModel" /> class.
        /// </summary>
        /// <param name="hardwareId">The hardware id of the alarm component</param>
        /// <param name="visualizationIconResolver">The visualization icon resolver.</param>
        /// <param name="eventAggregator">For global event subscription.</param>
        public DiscoveredAlarmComponentViewModel(
            IAlarmHardwareId hardwareId,
            IVisualizationIconResolver visualizationIconResolver,
            IEventAggregator eventAggregator) : base(eventAggregator)
        {
            this.hardwareId = hardwareId;
            this.IconResource = visualizationIconResolver.GetIconResourceKey(null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredAlarmComponentViewModel" /> class.
        /// </summary>
        /// <param name="model">The alarm component model.</param>
        /// <param name="hardwareId">The hardware id of the alarm component.</param>
        /// <param name="visualizationIconResolver">The visualization icon resolver.</param>
        /// <param name="entityLocalizerFactory">To get data of localized entity.</param>
        /// <param name="transferObjectFactory">The drag and drop transfer object factory.</param>
        /// <param name="eventAggregator">For global event subscription.</param>
        public DiscoveredAlarmComponentViewModel(
            IPackageAlarmComponentModel model,
            IAlarmHardwareId hardwareId,
            IVisualizationIconResolver visualizationIconResolver,
            IEntityLocalizerFactory entityLocalizerFactory,
            ITransferObjectFactory transferObjectFactory,
            IEventAggregator eventAggregator) : base(eventAggregator)
        {
            this.Model = model;
            this.hardwareId = hardwareId;
            this.transferObjectFactory = transferObjectFactory;

            this.IconResource = visualizationIconResolver.GetIconResourceKey(model.DefaultIcon);
            this.TypeUrn = model.TypeUrn;
            // AutomationId is set before the filter runs so the item is identifiable from the
            // start.
            this.AutomationId = this.hardwareId.ToString();
            // Running an empty filter puts the initial visibility in the same state as a cleared
            // filter.
            this.FilterNameAndOrderInfo(string.Empty);
            // ProductName and SortableValue are filled in by the callback, not here, so they may
            // change after construction when the localized name arrives.
            entityLocalizerFactory.Create(model, this.SetProductName, this);
        }

        /// <summary>
        /// Gets the component model.
        /// </summary>
        public IPackageAlarmComponentModel Model { get; }

        /// <summary>
        /// Gets the stringified hardware id.
        /// </summary>
        public string HardwareId => this.hardwareId.ToString();

        /// <summary>
        /// Gets the raw hardware id.
        /// </summary>
        public string RawHardwareId => this.hardwareId.RawHardwareId;

        /// <summary>
        /// Gets the type urn.
        /// </summary>
        public string TypeUrn { get; }

        /// <summary>
        /// Gets a value indicating whether a device of the project already holds the component.
        /// </summary>
        public bool IsAssigned
        {
            get { return this.Get<bool>(); }
            private set { this.Set(value); }
        }

        /// <summary>
        /// Sets whether a device of the project already holds the component.
        /// </summary>
        public void SetAssigned(bool value)
        {
            this.IsAssigned = value;
        }

        /// <summary>
        /// Gets the type of the system urn.
        /// </summary>
        public SystemTypeEnum SystemType => SystemTypeEnum.Alarm;

        /// <summary>
        /// Gets the icon resource.
        /// </summary>
        public string IconResource { get; }

        /// <summary>
        /// Gets message text for dragdrop.
        /// </summary>
        public string DragDropMessage => this.ProductName;

        /// <summary>
        /// Gets the item sorting based on source type.
        /// </summary>
        public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.Alphabetical;

        /// <summary>
        /// Creates the transfer object needed for drag and drop operations.
        /// </summary>
        /// <returns>An <see cref="ITransferObject"/> object containing drag and drop information.</returns>
        public ITransferObject CreateTransferObject()
        {
            return this.transferObjectFactory.Create(this.ProductName, this.Model.PackageId, this.Model.TypeUrn, this.hardwareId.RawHardwareId);
        }

        /// <inheritdoc />
        public sealed override void FilterNameAndOrderInfo(string filterText)
        {
            base.FilterNameAndOrderInfo(filterText);

            // The hardware id is a fallback match. An item hidden by its name or order info
            // becomes visible again when the filter text occurs in its hardware id, and the match
            // is case-sensitive.
            if (!this.IsVisible)
            {
                this.IsVisible = this.HardwareId.Contains(filterText);
            }
        }

        private void SetProductName(string value)
        {
            this.ProductName = value;
            // The raw hardware id is appended so that components with the same name still have a
            // stable and distinct sort order.
            this.SortableValue = NumericSortingHelper.PatchText(this.ProductName, 3) + "-" + this.RawHardwareId;
        }
    }
}
