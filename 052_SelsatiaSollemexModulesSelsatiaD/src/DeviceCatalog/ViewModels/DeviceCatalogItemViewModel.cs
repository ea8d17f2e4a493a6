/*
 * Builds the catalog entry for one package device model. The constructor takes the name, release
 * notes and firmware suffix from the package display information, falling back to the model's own
 * values when they are missing. It then derives the version strings, order information, icon and
 * sort key. The component and function child lists are built lazily by the injected creator
 * delegates, and the function list is sorted through its default collection view. IsExpanded
 * becomes true when a physical device with the same package id exists at construction or is added
 * later, and becomes false when a project closes. Dispose disposes and clears only the child lists
 * that were actually built.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Prism.Events;
using SystemTypesResources = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    public class DeviceCatalogItemViewModel : CatalogItemViewModelBase, IDeviceCatalogItemViewModel, IDragDropInfo, IDragSource
    {
        /// <summary>
        /// Built on first read of Components. Dispose checks IsValueCreated so it never forces the
        /// list into existence just to tear it down.
        /// </summary>
        private readonly System.Lazy<System.Collections.ObjectModel.ObservableCollection<IDeviceComponentViewModel>> components;
        private readonly System.Func<IPackageAlarmComponentModel, IDeviceAlarmComponentViewModel> deviceComponentViewModelCreator;
        private readonly System.Func<IPackageComponentModel, IDeviceComponentViewModel> genericDeviceComponentViewModelCreator;
        /// <summary>
        /// Built on first read of Functions, and sorted once at that moment by ApplySorting.
        /// </summary>
        private readonly System.Lazy<System.Collections.ObjectModel.ObservableCollection<IDeviceFunctionViewModel>> functions;
        private readonly System.Func<IPackageFunctionChannelModel, IIdObject, int?, IDeviceFunctionViewModel> deviceFunctionViewModelCreator;
        private readonly ITransferObjectFactory transferObjectFactory;
        /// <summary>
        /// Copied from the model at construction and used by CreateTransferObject.
        /// </summary>
        private readonly string packageId;

        public DeviceCatalogItemViewModel(IPackageDeviceModel model,
            System.Func<IPackageAlarmComponentModel, IDeviceAlarmComponentViewModel> deviceComponentViewModelCreator,
            System.Func<IPackageComponentModel, IDeviceComponentViewModel> genericDeviceComponentViewModelCreator,
            System.Func<IPackageFunctionChannelModel, IIdObject, int?, IDeviceFunctionViewModel> deviceFunctionViewModelCreator,
            IPackageDisplayInformationService packageDisplayNameService, ITransferObjectFactory transferObjectFactory,
            IDevicesCollectionProvider devicesCollectionProvider, IEventAggregator eventAggregator, IDeviceIconReceiver deviceIconReceiver) : base(eventAggregator)
        {
            this.deviceComponentViewModelCreator = deviceComponentViewModelCreator;
            this.genericDeviceComponentViewModelCreator = genericDeviceComponentViewModelCreator;
            this.deviceFunctionViewModelCreator = deviceFunctionViewModelCreator;
            this.transferObjectFactory = transferObjectFactory;
            Model = model;
            packageId = model.PackageId;

            IPackageDisplayInformation displayInformation = packageDisplayNameService.GetDisplayInformation(model.PackageId);
            // Must run before ShortVersionAndSuffix is read. FirmwareSuffix ends up null when
            // there is no display information or its suffix is null or empty.
            SetFirmwareSuffix(displayInformation);

            // Display information wins when present. A null displayInformation or a null Name
            // falls back to the model's name, and release notes follow the same rule.
            ProductName = displayInformation?.Name ?? model.Name;
            ReleaseNotes = displayInformation?.ReleaseNotes ?? model.ReleaseNotes;
            DragDropMessage = ProductName;
            ShowOrderInformation = !string.IsNullOrEmpty(model.OrderNumber);
            // A one-element array holding the order number, or an empty array when the order
            // number is null or empty, which also hides the order information.
            OrderInformation = ShowOrderInformation ? new[] { model.OrderNumber } : System.Array.Empty<string>();
            // Computes the initial visibility. With an empty filter,
            // FirmwareVersionShort.ToLower().Contains("") is true, so the item ends up visible
            // even if the base filter hid it.
            FilterNameAndOrderInfo(string.Empty);
            // Model name and three-segment version are joined with no separator and without the
            // display name, so the value stays the same whatever display information is returned.
            NonLocalizedProductFullName = $"{model.Name}{model.FirmwareVersion.ToThreeSegmentsVersionString()}";
            FirmwareVersionShort = (model.FirmwareVersion.ToThreeSegmentsVersionString());
            FirmwareVersion = model.FirmwareVersion;
            HardwareVersion = model.HardwareVersion;
            IconResource = deviceIconReceiver.GetDeviceIconResource(model.Type);
            DeviceInformation = SystemTypesResources.DeviceCatalogItemTitle;
            DescriptionProductName = SystemTypesResources.DeviceCatalogItemFieldDescriptionProductName;
            DescriptionType = SystemTypesResources.DeviceCatalogItemFieldDecsriptionType;
            DescriptionFirmwareVersion = SystemTypesResources.DeviceCatalogItemFieldDecsriptionFirmwareVersion;
            DescriptionHardwareVersion = SystemTypesResources.DeviceCatalogItemFieldDecsriptionHardwareVersion;
            SortableValue = NumericSortingHelper.PatchText(ProductName, 3);
            AutomationId = Model.Name;
            components = GetComponents(model);
            functions = GetFunctions(model);

            // The observer reacts only to later changes to the physical device collection. The
            // next line covers devices already present when this item is created.
            new CollectionObserverFactory().Observe(devicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(UpdateIsExpanded).Register(this);
            IsExpanded = EnumerableContainsDevice(devicesCollectionProvider.GetAllPhysicalDevices());
            // Closing a project collapses the item again; see OnProjectClosing.
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(OnProjectClosing);
        }

        public string NonLocalizedProductFullName { get; }

        public string ReleaseNotes { get; }

        /// <summary>
        /// Read when Functions is first built, not at construction. It must therefore be set before
        /// that first read, or every function view model receives the value it had at that moment.
        /// </summary>
        public IIdObject PhysicalDeviceId { get; set; }

        public string DragDropMessage { get; }

        public System.Collections.ObjectModel.ObservableCollection<IDeviceComponentViewModel> Components
        {
            get { return components.Value; }
        }

        public System.Collections.ObjectModel.ObservableCollection<IDeviceFunctionViewModel> Functions
        {
            get { return functions.Value; }
        }

        public string DeviceInformation { get; }

        public string DescriptionProductName { get; }

        public string DescriptionType { get; }

        public string DescriptionFirmwareVersion { get; }

        public string DescriptionHardwareVersion { get; }

        public string FirmwareSuffix { get; set; }

        public string HardwareVersion { get; }

        public string FirmwareVersionShort { get; }

        public System.Version FirmwareVersion { get; }

        public IPackageDeviceModel Model { get; }

        public string CantAddText => Properties.Resources.ToolTipCantAddToCurrentSelection;

        public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.Default;

        public SystemTypeEnum SystemType
        {
            get => Model.SystemType;
        }

        public string ShortVersionAndSuffix
        {
            get
            {
                // The suffix follows the version after a space. For example, "1.2.3" with suffix
                // "beta" gives "1.2.3 beta", and with no suffix just "1.2.3".
                return !FirmwareSuffix.IsEmpty()
                    ? $"{FirmwareVersionShort} {FirmwareSuffix}"
                    : FirmwareVersionShort;
            }
        }

        public string IconResource { get; }

        /// <summary>
        /// Each call asks the factory for a new transfer object carrying the package id and the
        /// resolved product name.
        /// </summary>
        public ITransferObject CreateTransferObject() => transferObjectFactory.Create(packageId, ProductName);

        public override void Dispose()
        {
            if (functions.IsValueCreated)
            {
                // Every function view model is disposed directly. Components below are disposed
                // only if they implement IDisposable.
                Functions.ForEach(deviceFunctionViewModel => deviceFunctionViewModel.Dispose());
                Functions.Clear();
            }

            if (components.IsValueCreated)
            {
                Components.OfType<System.IDisposable>().ForEach(component => component.Dispose());
                Components.Clear();
            }

            base.Dispose();
        }

        /// <summary>
        /// Sealed because the constructor calls it. Extends the base name and order filter: an item
        /// the base hides becomes visible again when its lowercased short firmware version contains
        /// the filter text. For example, filter "2.1" matches "1.2.1".
        /// </summary>
        public sealed override void FilterNameAndOrderInfo(string filterText)
        {
            base.FilterNameAndOrderInfo(filterText);
            if (IsVisible == false)
            {
                bool containsFirmwareVersion = FirmwareVersionShort.ToLower().Contains(filterText);
                // Assigns only when the value would change, so a matching item that is already
                // visible is not set again.
                if (IsVisible != containsFirmwareVersion)
                {
                    IsVisible = containsFirmwareVersion;
                }
            }
        }

        /// <summary>
        /// Sorts first by "SmartIndex", given as a string literal, then by FullName, with live
        /// filtering turned on. Nothing happens if the default view is not a ListCollectionView.
        /// </summary>
        private void ApplySorting(System.Collections.ObjectModel.ObservableCollection<IDeviceFunctionViewModel> list)
        {
            if (CollectionViewSource.GetDefaultView(list) is ListCollectionView collectionView)
            {
                collectionView.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
                collectionView.SortDescriptions.Add(new SortDescription(nameof(IDeviceFunctionViewModel.FullName), ListSortDirection.Ascending));
                collectionView.IsLiveFiltering = true;
            }
        }

        private System.Lazy<System.Collections.ObjectModel.ObservableCollection<IDeviceFunctionViewModel>> GetFunctions(IPackageDeviceModel model)
        {
            return new System.Lazy<System.Collections.ObjectModel.ObservableCollection<IDeviceFunctionViewModel>>(() =>
            {
                // Flattens sub devices into functions and then into channels, keeping only
                // IPackageFunctionChannelModel channels. Each channel gets its own view model with
                // the current PhysicalDeviceId and a null third argument.
                var list = new System.Collections.ObjectModel.ObservableCollection<IDeviceFunctionViewModel>(
                    model.SubDevices.SelectMany(sd => sd.Functions)
                        .SelectMany(fn => fn.Channels.Where(ch => ch is IPackageFunctionChannelModel)).Cast<IPackageFunctionChannelModel>()
                        .Select(ch => deviceFunctionViewModelCreator(ch, PhysicalDeviceId, null)));
                ApplySorting(list);
                return list;
            });
        }

        private System.Lazy<System.Collections.ObjectModel.ObservableCollection<IDeviceComponentViewModel>> GetComponents(IPackageDeviceModel model)
        {
            return new System.Lazy<System.Collections.ObjectModel.ObservableCollection<IDeviceComponentViewModel>>(() =>
            {
                var components = new System.Collections.Generic.List<IDeviceComponentViewModel>();
                // Alarm components of all sub devices come first, followed by standalone generic
                // components; non-standalone components are left out. The list keeps this order.
                components.AddRange(model.SubDevices.SelectMany(sd => sd.AlarmComponents)
                    .Select(deviceComponentViewModelCreator));
                components.AddRange(model.SubDevices.SelectMany(sd => sd.Components).Where(c => c.Standalone)
                    .Select(genericDeviceComponentViewModelCreator));
                return new System.Collections.ObjectModel.ObservableCollection<IDeviceComponentViewModel>(components);
            });
        }

        /// <summary>
        /// Only Add actions are handled. Removals, resets and other actions never collapse the
        /// item, so only project closing does that.
        /// </summary>
        private void UpdateIsExpanded(NotifyCollectionChangedEventArgs obj)
        {
            if (obj.Action == NotifyCollectionChangedAction.Add)
            {
                // New items that are not IDeviceInfo are skipped by OfType.
                if (EnumerableContainsDevice(obj.NewItems.OfType<IDeviceInfo>()))
                {
                    IsExpanded = true;
                }
            }
        }

        private void SetFirmwareSuffix(IPackageDisplayInformation packageDisplayInformation)
        {
            FirmwareSuffix = !string.IsNullOrEmpty(packageDisplayInformation?.Suffix) ? packageDisplayInformation.Suffix : null;
        }

        private bool EnumerableContainsDevice(System.Collections.Generic.IEnumerable<IDeviceInfo> enumerable)
        {
            // Matches by package id alone, so any added physical device of the same package
            // expands the item. Model.PackageId must be non-null here.
            return enumerable.Any(device => Model.PackageId.Equals(device.PackageId));
        }

        private void OnProjectClosing(ClosingProjectEventArgs obj)
        {
            IsExpanded = false;
        }
    }
}
