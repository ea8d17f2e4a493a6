/*
 * Builds the catalog entry for a generic package component. The constructor keeps the package id
 * and type URN for dragging and resolves the icon and the localized product name, falling back to
 * the model's name. It also works out the order template, order information, their show flags and
 * a sort key once. Subcomponent view models are only created on the first read of SubComponents,
 * and error-typed subcomponents are skipped.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
	public class DeviceGenericComponentViewModel : CatalogItemViewModelBase, IDeviceGenericComponentViewModel, IDragDropInfo, IDragSource
	{
		private readonly Lazy<ObservableCollection<IDeviceSubComponentViewModel>> subComponents;
		private readonly ITransferObjectFactory transferObjectFactory;
		private readonly string packageId;
		private readonly string typeUrn;

		public DeviceGenericComponentViewModel(
			IPackageComponentModel model,
			IVisualizationIconResolver visualizationIconResolver,
			Func<IPackageComponentModel, IPackageSubComponentModel, IDeviceSubComponentViewModel> subComponentViewModelCreator,
			ILocalizationService localizationService,
			ITransferObjectFactory transferObjectFactory,
			IEventAggregator eventAggregator,
			IComponentOrderInfoProvider componentOrderInfoProvider
			) : base(eventAggregator)
		{
			this.transferObjectFactory = transferObjectFactory;
			this.Model = model;
			// These are copied at construction, so CreateTransferObject uses these values.
			this.packageId = model.PackageId;
			this.typeUrn = model.TypeUrn;

			IconResource = visualizationIconResolver.GetIconResourceKey(model.DefaultIcon);
			// The filter runs when the lazy value is first built. For example, three subcomponents
			// with one of type Error give two view models. Later changes to model.SubComponents
			// are not reflected.
			this.subComponents = new Lazy<ObservableCollection<IDeviceSubComponentViewModel>>(() => new ObservableCollection<IDeviceSubComponentViewModel>(model.SubComponents.Where((subComponent) => subComponent.Type != SubComponentType.Error).Select((subComponent) => subComponentViewModelCreator(model, subComponent))));

			var localizedPackageComponentModel = localizationService.GetPackageComponentModel(model);

			ProductName = localizedPackageComponentModel?.Name ?? model.Name;
			this.OrderTemplate = componentOrderInfoProvider.CreateOrderTemplate(model);
			// A null, empty or whitespace template hides the template display.
			this.ShowOrderTemplate = !string.IsNullOrWhiteSpace(OrderTemplate);
			this.OrderInformation = componentOrderInfoProvider.GetOrderInformation(model);
			// True when the provider returns at least one order information entry.
			this.ShowOrderInformation = OrderInformation.Any();

			// For example, SortPrefix "A" and ProductName "Valve" become "A-Valve" before
			// PatchText with 4. A blank prefix leaves just "Valve", with no leading hyphen.
			SortableValue = NumericSortingHelper.PatchText((string.IsNullOrWhiteSpace(Model.SortPrefix) ? string.Empty : Model.SortPrefix + "-") + ProductName, 4);

			AutomationId = model.TypeUrn;
		}

		public string DragDropMessage => ProductName;

		public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.Value;

		public SystemTypeEnum SystemType => Model.SystemType;

		public string IconResource { get; }

		public ObservableCollection<IDeviceSubComponentViewModel> SubComponents => subComponents.Value;

		public string FirmwareSuffix => null;

		public IPackageComponentModel Model { get; }

		public ITransferObject CreateTransferObject()
		{
			// The transfer carries the localized product name together with the captured package
			// id and type URN.
			return this.transferObjectFactory.Create(ProductName, packageId, typeUrn);
		}
	}
}
