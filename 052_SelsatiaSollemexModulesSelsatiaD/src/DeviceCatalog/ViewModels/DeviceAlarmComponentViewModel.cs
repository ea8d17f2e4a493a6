/*
 * Builds a catalog entry for a package alarm component model. The entry exposes fixed field
 * labels, an icon key, a localized product name, order texts and a transfer object for drag and
 * drop. The name arrives through the localizer callback OnNameChanged, which also refreshes the
 * sort key. Order texts prefer the localized package returned by the localization service and fall
 * back to the model field by field. The order template is built first because the order
 * information reuses it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
	public class DeviceAlarmComponentViewModel : CatalogItemViewModelBase, IDeviceAlarmComponentViewModel, IDragDropInfo, IDragSource
	{
		private readonly ITransferObjectFactory transferObjectFactory;

		public DeviceAlarmComponentViewModel(IPackageAlarmComponentModel model, IVisualizationIconResolver visualizationIconResolver, IEntityLocalizerFactory entityLocalizerFactory, ITransferObjectFactory transferObjectFactory, ILocalizationService localizationService, IEventAggregator eventAggregator) : base(eventAggregator)
		{
			this.transferObjectFactory = transferObjectFactory;
			// A null model throws at once, because everything below reads it.
			Model = model ?? throw new ArgumentNullException(nameof(model));

			IsVisible = true;

			DescriptionProductName = Resources.Resources.DeviceCatalogItemFieldDescriptionProductName;
			DescriptionType = Resources.Resources.DeviceCatalogItemFieldDecsriptionType;
			DescriptionFirmwareVersion = Resources.Resources.DeviceCatalogItemFieldDecsriptionFirmwareVersion;
			DescriptionHardwareVersion = Resources.Resources.DeviceCatalogItemFieldDecsriptionHardwareVersion;
			DeviceInformation = Resources.Resources.DeviceCatalogItemTitle;

			IconResource = visualizationIconResolver.GetIconResourceKey(model.DefaultIcon);

			entityLocalizerFactory.Create(model, OnNameChanged, this);

			// The localized package may be null; both order helpers handle that through
			// null-conditional access.
			var localizedPackage = localizationService.GetPackageAlarmComponentModel(model);
			OrderTemplate = CreateOrderTemplate(localizedPackage);
			ShowOrderTemplate = !string.IsNullOrWhiteSpace(OrderTemplate);
			OrderInformation = CreateOrderInformation(localizedPackage);
			// CreateOrderInformation is a lazy iterator, so this Any call runs it only up to its
			// first line, and each later enumeration of OrderInformation runs it again.
			ShowOrderInformation = OrderInformation.Any();
			// The sort key is derived from whatever ProductName holds at this point; OnNameChanged
			// keeps it in step when the name changes later.
			SortableValue = NumericSortingHelper.PatchText(ProductName, 3);
			AutomationId = model.TypeUrn;
		}

		public ObservableCollection<IDeviceSubComponentViewModel> SubComponents { get; } = new ObservableCollection<IDeviceSubComponentViewModel>();

		public string DeviceInformation { get; }

		public string DescriptionHardwareVersion { get; }

		public string DescriptionFirmwareVersion { get; }

		public string DescriptionType { get; }

		public string DescriptionProductName { get; }

		public string CantAddText => Properties.Resources.ToolTipCantAddToCurrentSelection;

		public string DragDropMessage => ProductName;

		public IPackageAlarmComponentModel Model { get; }

		public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.CatalogItem;

		public string FirmwareSuffix => null;

		public SystemTypeEnum SystemType => Model.SystemType;

		public string IconResource { get; }

		public ITransferObject CreateTransferObject()
		{
			// The drag payload carries the current name, the package id and the type URN.
			return transferObjectFactory.Create(ProductName, Model.PackageId, Model.TypeUrn);
		}

		private string CreateOrderTemplate(IPackageAlarmComponentModel localizedPackage)
		{
			// With a nonblank localized description the template is "number - description", with
			// the number taken from the localized order or else from the model, for example "123 -
			// Smoke alarm"; otherwise only the number is returned.
			if (!string.IsNullOrWhiteSpace(localizedPackage?.Order?.Description))
				return $"{(localizedPackage.Order?.Number ?? Model.Order?.Number)} - {(localizedPackage.Order?.Description ?? Model.Order?.Description)}";

			return localizedPackage?.Order?.Number ?? Model.Order?.Number;
		}

		private IEnumerable<string> CreateOrderInformation(IPackageAlarmComponentModel localizedPackage)
		{
			// Variations come from the localized order or else from the model; entries with a
			// blank number are dropped, and a null list becomes an empty array.
			var orderVariations = (localizedPackage?.Order?.Variations ?? Model.Order?.Variations)?.Where(variation => !string.IsNullOrWhiteSpace(variation.Number)).ToArray() ?? new IPackageComponentOrderVariation[0];
			// For example, variations ("A1", blank) and ("A2", "Blue") yield "A1" and "A2 - Blue";
			// when there are none, the single order template is yielded if it is nonblank.
			if (orderVariations.Any())
				foreach (var variation in orderVariations)
					yield return string.IsNullOrWhiteSpace(variation.Description) ? variation.Number : variation.Number + " - " + variation.Description;
			else
			{
				var orderTemplate = OrderTemplate ?? CreateOrderTemplate(localizedPackage);
				if (!string.IsNullOrWhiteSpace(orderTemplate))
					yield return orderTemplate;
			}
		}

		private void OnNameChanged(string value)
		{
			ProductName = value;
			SortableValue = NumericSortingHelper.PatchText(ProductName, 3);
		}
	}
}
