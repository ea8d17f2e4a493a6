/*
 * Builds the top-level catalog node for one DeviceCatalogGrouping. The grouping fixes the node's
 * system type, automation id and sort key, and together with the catalog context and the open
 * project it chooses the title. Children are shown through their default collection view, sorted
 * by item kind then sort key and live-filtered on IsVisible. The node's own visibility needs its
 * system enabled in the view configuration and at least one visible child. It is recomputed when
 * children or configured systems change, on each filter call and when FilterNameAndOrderInfo runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
	public class CatalogGroupingItemViewModel : CatalogItemViewModelBase, ICatalogGroupingItemViewModel
	{
		/// <summary>
		/// Fixed sort keys order the groupings as KNX devices, KNX SyriTro devices, Eldar devices,
		/// then KNX functions; any other grouping gets "undefined" from GetSortValue.
		/// </summary>
		private static readonly IDictionary<DeviceCatalogGrouping, string> GroupSortingValues = new Dictionary<DeviceCatalogGrouping, string>
		{
			{ DeviceCatalogGrouping.KnxDevices, "1" },
			{ DeviceCatalogGrouping.KnxSyriTroDevices, "2" },
			{ DeviceCatalogGrouping.EldarDevices, "3" },
			{ DeviceCatalogGrouping.KnxFunctions, "4" }
		};

		private readonly DeviceCatalogGrouping grouping;
		private readonly IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration;
		private readonly ICurrentProjectProvider currentProjectProvider;

		public CatalogGroupingItemViewModel(DeviceCatalogContext catalogContext, DeviceCatalogGrouping grouping, IObservableCollection<ICatalogItemViewModel> children, IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration, ITagFactory tagFactory, IEventAggregator eventAggregator, ICurrentProjectProvider currentProjectProvider) : base(eventAggregator)
		{
			this.grouping = grouping;
			this.buildingAndDevicesViewConfiguration = buildingAndDevicesViewConfiguration;
			this.currentProjectProvider = currentProjectProvider;
			// SystemType must be set before GetGroupingItemName runs, since both the library
			// branch and the SyriTro branch read it.
			SystemType = SystemTypeGroupingProvider.GetSystemType(grouping);
			IconResource = null;
			IsUnusable = true;
			ProductName = GetGroupingItemName(catalogContext, grouping, tagFactory);
			SortableValue = GetSortValue(grouping);

			Children = children;
			AutomationId = this.grouping.ToString();
			// Both observers trigger the same dispatched visibility evaluation.
			new CollectionObserverFactory().Observe(Children).OnChangeDo(_ => EvaluateVisibility()).Register(this);
			new CollectionObserverFactory().Observe(this.buildingAndDevicesViewConfiguration.Systems).OnChangeDo(_ => EvaluateVisibility()).Register(this);
			EvaluateVisibility();
			InitSorting();
		}

		public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.CatalogItem;

		public SystemTypeEnum SystemType { get; }

		public string IconResource { get; }

		public DeviceCatalogGrouping Grouping => grouping;

		public IObservableCollection<ICatalogItemViewModel> Children { get; }

		public override sealed void FilterNameAndOrderInfo(string filterText)
		{
			EvaluateVisibility();
		}

		private void EvaluateVisibility()
		{
			// Every trigger goes through Dispatch.Action at Render priority, including the calls
			// made from inside the filter.
			Dispatch.Action(() =>
			{
				var newValue = buildingAndDevicesViewConfiguration.ContainsSystem(SystemType) && Children.Any(child => child.IsVisible);
				// IsVisible is assigned only when the computed value differs from the current one.
				if (IsVisible != newValue)
					IsVisible = newValue;
			}, DispatcherPriority.Render, true);
		}

		private void InitSorting()
		{
			if (CollectionViewSource.GetDefaultView(Children) is ListCollectionView view)
			{
				// Unlike the expander node, both keys sort ascending here.
				view.SortDescriptions.Add(new SortDescription(nameof(CatalogItemSorting), ListSortDirection.Ascending));
				view.SortDescriptions.Add(new SortDescription(nameof(SortableValue), ListSortDirection.Ascending));
				view.IsLiveFiltering = true;
				view.LiveFilteringProperties.Add(nameof(IsVisible));
				view.Filter = CatalogFilter;
			}
		}

		private bool CatalogFilter(object obj)
		{
			EvaluateVisibility();
			return ((ICatalogItemViewModel)obj)?.IsVisible ?? false;
		}

		private string GetSortValue(DeviceCatalogGrouping deviceCatalogGrouping)
		{
			// For example, EldarDevices yields "3", while a grouping absent from the table yields
			// "undefined".
			if (GroupSortingValues.ContainsKey(deviceCatalogGrouping))
			{
				return GroupSortingValues[deviceCatalogGrouping];
			}

			return "undefined";
		}

		private string GetGroupingItemName(DeviceCatalogContext catalogContext, DeviceCatalogGrouping deviceGrouping, ITagFactory tagFactory)
		{
			// In the library context the title is the system key from the tag factory, whatever
			// the grouping.
			if (catalogContext.Equals(DeviceCatalogContext.Library))
			{
				return tagFactory.GetSystemKey(SystemType);
			}

			// The special title applies only to a KNX grouping of SyriTro devices while the
			// open project is flagged SyriTro; no provider or no open project falls through.
			if (SystemType.Equals(SystemTypeEnum.Knx) && currentProjectProvider?.GetCurrentOpenedProject()?.SyriTro == true && deviceGrouping.Equals(DeviceCatalogGrouping.KnxSyriTroDevices))
			{
				return Resources.Resources.SystemKnxSyriTroDisplayTitle;
			}

			return GetResourceText(catalogContext);
		}

		private string GetResourceText(DeviceCatalogContext catalogContext)
		{
			// Only the two SyriTro contexts have a resource title; every other context gets an
			// empty string.
			switch (catalogContext)
			{
				case DeviceCatalogContext.SyriTroDevices:
					return Resources.Resources.DeviceCatalogGroupingItemSyriTroDevices;
				case DeviceCatalogContext.SyriTroFunctions:
					return Resources.Resources.DeviceCatalogGroupingItemSyriTroFunctions;
				default:
					return string.Empty;
			}
		}
	}
}
