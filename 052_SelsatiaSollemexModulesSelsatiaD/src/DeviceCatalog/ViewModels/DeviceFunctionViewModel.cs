/*
 * Builds the catalog entry for one function channel of a device package and decides whether it is
 * shown. The constructor resolves the icon, localized name, trade-based smart index and automation
 * id, then runs the filter once so the starting visibility already follows the current project.
 * Visibility is the base filter narrowed by a context rule tied to the opened project's SyriTro
 * flag. Dragging calls CreateTransferObject, which uses the physical device id passed in, or else
 * looks one up by package id. The second constructor chains to the first with a null device id and
 * then sets the device provider, SystemType and the sort key.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
	public class DeviceFunctionViewModel : CatalogItemViewModelBase, IDeviceFunctionViewModel, IDragDropInfo, IDragSource
	{
		private readonly ITradeService tradeService;
		private readonly ITransferObjectFactory transferObjectFactory;
		private readonly ICurrentProjectProvider currentProjectProvider;
		private readonly IDevicesCollectionProvider devicesCollectionProvider;

		public DeviceFunctionViewModel(
			IPackageFunctionChannelModel model,
			IIdObject physicalDeviceId,
			int? treeLevel,
			IVisualizationIconResolver visualizationIconResolver,
			IEntityLocalizerFactory entityLocalizerFactory,
			ITradeService tradeService,
			ITransferObjectFactory transferObjectFactory,
			IEventAggregator eventAggregator,
			ICurrentProjectProvider currentProjectProvider)
			: base(eventAggregator)
		{
			this.transferObjectFactory = transferObjectFactory;
			this.currentProjectProvider = currentProjectProvider;

			this.tradeService = tradeService;
			this.PhysicalDeviceId = physicalDeviceId;
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			Model = model;

			// The function's own DefaultIcon wins; only when it is null does the parent function's
			// icon key get resolved.
			IconResource = visualizationIconResolver.GetIconResourceKey(model.DefaultIcon?.ToString() ?? model.ParentFunctionModel.DefaultIcon);

			// The callback writes each localized value into both FullName and ProductName, so the
			// two stay equal.
			entityLocalizerFactory.Create(model, value => FullName = ProductName = value, this);
			var tradeModel = GetTradeModel();
			AutomationId = string.Concat(model.ParentFunctionModel.TypeUrn, "-", model.Id);
			this.SystemType = SystemTypeEnum.Logic;
			// SmartIndex stays null when the trade service returns no trade model.
			SmartIndex = tradeModel?.SmartIndex;
			TreeLevel = treeLevel ?? 2;
			// An empty filter text makes the base filter decide alone, so this call mostly applies
			// the context rule from GetIsVisible.
			FilterNameAndOrderInfo(string.Empty);
			var trade = tradeModel;
			// Keeps SmartIndex in step with later SmartIndex changes on the trade model.
			PropertyObserverFactory.CreateStatic(trade, () => trade.SmartIndex, t => SmartIndex = t.SmartIndex, false)
				.Register(this);
		}

		public DeviceFunctionViewModel(
			IPackageFunctionChannelModel model,
			SystemTypeEnum systemType,
			int? treeLevel,
			IVisualizationIconResolver visualizationIconResolver,
			IEntityLocalizerFactory entityLocalizerFactory,
			ITradeService tradeService,
			ITransferObjectFactory transferObjectFactory,
			IEventAggregator eventAggregator,
			IDevicesCollectionProvider devicesCollectionProvider,
			ICurrentProjectProvider currentProjectProvider)
			: this(
				model,
				null,
				treeLevel,
				visualizationIconResolver,
				entityLocalizerFactory,
				tradeService,
				transferObjectFactory,
				eventAggregator,
				currentProjectProvider)
		{
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.SystemType = systemType;
			// A non-empty SortIndex on the model is used as-is; otherwise the key is
			// PatchText(SmartIndex, 2) and PatchText(FullName, 3) joined by a hyphen. FullName is
			// already set by the localizer in the chained constructor.
			this.SortableValue = !string.IsNullOrEmpty(model.SortIndex) ? model.SortIndex : string.Concat(NumericSortingHelper.PatchText(SmartIndex, 2), "-", NumericSortingHelper.PatchText(FullName, 3));
		}

		public string SmartIndex { get; private set; }

		public int TreeLevel { get; }

		public string FullName
		{
			get => Get<string>();
			private set => Set(value);
		}

		public IPackageFunctionChannelModel Model { get; private set; }

		public IIdObject PhysicalDeviceId { get; }

		public string DragDropMessage => FullName;

		public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.Value;

		public SystemTypeEnum SystemType { get; }

		public string IconResource { get; }

		public Universal.Collections.IObservableCollection<ICatalogItemViewModel> Children { get; }

		public override sealed void FilterNameAndOrderInfo(string filterText)
		{
			base.FilterNameAndOrderInfo(filterText);
			// This step can only hide an item the base filter showed; it never shows one the base
			// filter hid. After Dispose, Model is null, so only the base filter applies.
			if (IsVisible && Model != null)
			{
				// No opened project counts as a project without SyriTro.
				var isVisible = GetIsVisible(Model, this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false);
				if (IsVisible != isVisible)
				{
					IsVisible = isVisible;
				}
			}
		}

		public ITransferObject CreateTransferObject()
		{
			return transferObjectFactory.Create(Model.PackageId, Model.ParentFunctionModel.TypeUrn, Model.Id, GetPhysicalDeviceId());
		}

		public override void Dispose()
		{
			WeakEventListenerCollection.DisposeItemsAndClear();
			Model = null;
		}

		private IIdObject GetPhysicalDeviceId()
		{
			return this.PhysicalDeviceId ?? GetPhysicalDeviceIdFromLocatedDevice();
		}

		private IIdObject GetPhysicalDeviceIdFromLocatedDevice()
		{
			// Picks the physical device whose PackageId equals this function's package; if none
			// matches, the id passed on is null.
			return this.devicesCollectionProvider.GetPhysicalDeviceBy(device => device.PackageId.Equals(Model.PackageId))?.Id;
		}

		private ITradeModel GetTradeModel()
		{
			// A trade set on the function overrides the parent function's trade.
			var tradeId = Model.Trade ?? Model.ParentFunctionModel.Trade;
			var type = this.tradeService.GetTradeType(tradeId);
			return this.tradeService.GetTradeModel(type);
		}

		/// <summary>
		/// User-interface functions are always shown; service functions show only the variant
		/// matching the project's SyriTro flag.
		/// </summary>
		private bool GetIsVisible(IPackageFunctionChannelModel model, bool syriTro)
		{
			// For example, a UserInterface context returns true whatever the flag is; a
			// ServiceManual context returns false when syriTro is true.
			if (FunctionContextType.UserInterface.Equals(model.Context))
			{
				return true;
			}

			if (syriTro)
			{
				return FunctionContextType.ServiceManualSyriTro.Equals(model.Context);
			}

			return FunctionContextType.ServiceManual.Equals(model.Context);
		}
	}
}
