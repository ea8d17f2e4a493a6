/*
 * Builds an expandable catalog node over a set of child items. Its title comes from the first
 * device function child that has a nonblank group name, localized through a callback, or is
 * "undefined" when no child has one. Its sort key is the smallest child sort key, and its
 * automation id is the first device function's Group. The node is visible only when its system is
 * enabled in the view configuration and at least one child is visible. Visibility is re-evaluated
 * when children change, when the configured systems change and whenever the children's default
 * view runs its filter.
 */
using System;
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
	public class CatalogExpanderItemViewModel : CatalogItemViewModelBase, ICatalogExpanderItemViewModel
	{
		private readonly IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration;

		public CatalogExpanderItemViewModel(SystemTypeEnum systemType, IObservableCollection<ICatalogItemViewModel> children, IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration, IEntityLocalizerFactory entityLocalizerFactory, IEventAggregator eventAggregator) : base(eventAggregator)
		{
			this.buildingAndDevicesViewConfiguration = buildingAndDevicesViewConfiguration;
			SystemType = systemType;
			IconResource = null;
			IsUnusable = false;
			IsExpanded = false;

			// Only device function children count; the first with a nonblank GroupName provides
			// the model whose localized group name becomes the title.
			var package = children.OfType<IDeviceFunctionViewModel>().FirstOrDefault(function => !string.IsNullOrWhiteSpace(function.Model.GroupName))?.Model;
			if (package != null)
			{
				entityLocalizerFactory.CreateGroupName(package, value =>
					{
						ProductName = value;
					}, this);
			}
			else
			{
				ProductName = "undefined";
			}

			Children = children;
			// Children is assigned first because the sort key, automation id, observers and
			// sorting below all read it.
			SortableValue = GetSortValue();
			AutomationId = GetItemGrouping();
			// Child changes re-evaluate visibility through Dispatch.Action at Render priority,
			// whereas changes to the configured systems evaluate directly.
			new CollectionObserverFactory().Observe(Children).OnChangeDo(_ => Dispatch.Action(EvaluateVisibility, DispatcherPriority.Render, true)).Register(this);
			new CollectionObserverFactory().Observe(this.buildingAndDevicesViewConfiguration.Systems).OnChangeDo(_ => EvaluateVisibility()).Register(this);
			EvaluateVisibility();
			InitSorting();
		}

		public CatalogItemSortingEnum CatalogItemSorting => CatalogItemSortingEnum.CatalogExpanderItem;

		public SystemTypeEnum SystemType { get; }

		public string IconResource { get; }

		public IObservableCollection<ICatalogItemViewModel> Children { get; }

		private void EvaluateVisibility()
		{
			// Both conditions must hold, so a node with no children, or with only hidden children,
			// stays hidden even when its system is enabled.
			IsVisible = buildingAndDevicesViewConfiguration.ContainsSystem(SystemType) && Children.Any(child => child.IsVisible);
		}

		private void InitSorting()
		{
			if (CollectionViewSource.GetDefaultView(Children) is ListCollectionView view)
			{
				// Children sort first by item kind, descending, then by sort key, ascending.
				view.SortDescriptions.Add(new SortDescription(PropertyNameResolver.GetPropertyName<ICatalogItemViewModel>(vm => vm.CatalogItemSorting), ListSortDirection.Descending));
				view.SortDescriptions.Add(new SortDescription(PropertyNameResolver.GetPropertyName<ICatalogItemViewModel>(vm => vm.SortableValue), ListSortDirection.Ascending));
				// Live filtering on IsVisible makes the view re-run the filter when a child's
				// IsVisible changes, without an explicit refresh.
				view.IsLiveFiltering = true;
				view.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<ICatalogItemViewModel>(vm => vm.IsVisible));
				view.Filter = CatalogFilter;
			}
		}

		private bool CatalogFilter(object obj)
		{
			// Each filter call also refreshes this node's own visibility.
			EvaluateVisibility();
			return ((ICatalogItemViewModel)obj)?.IsVisible ?? false;
		}

		private string GetSortValue()
		{
			// Uses a culture-aware string minimum, so keys "B2" and "A10" give "A10"; with no
			// children the result is null.
			return Children.Min(child => child.SortableValue);
		}

		private string GetItemGrouping()
		{
			var deviceFunctions = Children.OfType<IDeviceFunctionViewModel>();
			return deviceFunctions != null ? deviceFunctions.FirstOrDefault()?.Model.Group : string.Empty;
		}
	}
}
