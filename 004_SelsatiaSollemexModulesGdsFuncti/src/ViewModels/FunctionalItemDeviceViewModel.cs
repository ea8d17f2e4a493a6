/*
 * Represents one physical device as a tree row. Its grouping children are built on first access,
 * filtered by the shared view configuration, and re-filtered whenever ShowTimer or ShowSceneSets
 * changes. Each time the configuration is applied, the device's default add command and label are
 * chosen from those children. The visibility of the four "create" menu entries is also recomputed
 * from the children that pass the filter. The display name follows the model's entity name.
 */
using System;

using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Utilities;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class FunctionalItemDeviceViewModel : FunctionalItemViewModelBase, IViewModel
    {
        private readonly IPhysicalDeviceModel model;
        private readonly DrawingBrush icon;
        private readonly IFunctionalChannelsViewConfiguration viewConfig;

        private Lazy<IObservableCollection<IFunctionalItemViewModel>> children;

        public FunctionalItemDeviceViewModel(
            IPhysicalDeviceModel model,
            IGroupingItemViewModelFactory groupingItemViewModelFactory,
            IVisualizationIconResolver visualizationIconResolver,
            IDeviceIconReceiver deviceIconReceiver,
            IFunctionalChannelsViewConfiguration viewConfiguration,
            IFocusSelectionBuffer focusSelectionBuffer) : base(focusSelectionBuffer)
        {
            viewConfig = viewConfiguration;
            this.model = model;
            // The children, their filter and the configuration observers are only set up when
            // Children is first read. Until then, AddCommand, AddCommandString and the Show flags
            // keep their defaults.
            children = new Lazy<IObservableCollection<IFunctionalItemViewModel>>(() =>
            {
                var functionalItemViewModels = groupingItemViewModelFactory.Create(this.model);
                var collectionView = (ListCollectionView) CollectionViewSource.GetDefaultView(functionalItemViewModels);
                ApplyFilter(collectionView);
                // Each configuration change runs ConfigureView again with the object passed to the
                // callback, which re-filters the children and rebuilds the defaults.
                PropertyObserverFactory.CreateStatic(viewConfig, () => viewConfig.ShowTimer, args => { ConfigureView(args, collectionView, functionalItemViewModels); }).Register(this);
                PropertyObserverFactory.CreateStatic(viewConfig, () => viewConfig.ShowSceneSets, args => ConfigureView(args, collectionView, functionalItemViewModels)).Register(this);

                ConfigureView(viewConfig, collectionView, functionalItemViewModels);
                return functionalItemViewModels;
            });
            icon = visualizationIconResolver.GetIcon(deviceIconReceiver.GetDeviceIconId(Model.Type));
            DisplayName = this.model.EntityName;
            PropertyObserverFactory.CreateStatic(model, () => model.EntityName, m => DisplayName = m.EntityName).Register(this);
            // Device rows start expanded, while the base class defaults other items to collapsed.
            IsTreeItemExpanderExpanded = true;
            SetAutomationId(this.model.LogicalName);
        }

        public override IObservableCollection<IFunctionalItemViewModel> Children
        {
            get { return children.Value; }
        }

        public Visibility ShowCreateTimer
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public Visibility ShowCreateSwitchTimeSet
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public Visibility ShowCreateSwitchTime
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public Visibility ShowCreateSceneSet
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public DrawingBrush Icon => icon;

        public IPhysicalDeviceModel Model => model;

        public IIdObject Id => model.Id;

        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        /// <summary>
        /// Selecting a device row triggers no detail-view update.
        /// </summary>
        public override void UpdateDetailView()
        {
        }      

        private void ApplyFilter(ListCollectionView collectionViewOfChildren)
        {
            // The two settings are exclusive in priority. When ShowTimer is Visible, only timer,
            // switch-time, switch-time-set and function-timer groups show, whatever ShowSceneSets
            // says. Scene-set groups appear only when ShowTimer is not Visible and ShowSceneSets
            // is Visible. When neither is Visible, nothing shows.
            collectionViewOfChildren.Filter = o =>
            {
                if (viewConfig.ShowTimer == Visibility.Visible)
                {
                    return o is GroupingTimerViewModel || o is GroupingSwitchTimeViewModel || o is GroupingSwitchTimeSetViewModel || o is GroupingFunctionTimerViewModel;
                }

                return viewConfig.ShowSceneSets == Visibility.Visible && o is GroupingSceneSetViewModel;
            };
            collectionViewOfChildren.IsLiveFiltering = true;
        }

        /// <summary>
        /// All four entries are reset to Collapsed first, so an entry whose group has been filtered
        /// out hides again. Only groups present in the filtered view turn an entry on. A
        /// function-timer group enables none of them.
        /// </summary>
        private void ConfigureMenuItemVisibility(ListCollectionView collectionViewOfChildren)
        {
            ShowCreateSceneSet = Visibility.Collapsed;
            ShowCreateSwitchTime = Visibility.Collapsed;
            ShowCreateSwitchTimeSet = Visibility.Collapsed;
            ShowCreateTimer = Visibility.Collapsed;
            foreach (FunctionalItemViewModelBase item in collectionViewOfChildren)
                {
                    if (item is GroupingSceneSetViewModel)
                    {
                        ShowCreateSceneSet = Visibility.Visible;
                    }

                    if (item is GroupingSwitchTimeSetViewModel)
                    {
                        ShowCreateSwitchTimeSet = Visibility.Visible;
                    }

                    if (item is GroupingSwitchTimeViewModel)
                    {
                        ShowCreateSwitchTime = Visibility.Visible;
                    }

                    if (item is GroupingTimerViewModel)
                    {
                        ShowCreateTimer = Visibility.Visible;
                    }
                }
        }

        private void ConfigureView(IFunctionalChannelsViewConfiguration defaultAddCommand, ListCollectionView collectionViewOfChildren, IObservableCollection<IFunctionalItemViewModel> childItems)
        {
            // The refresh is done first so that the filter reflects the current configuration
            // before the menu visibility is computed from the view.
            collectionViewOfChildren.Refresh();
            // The default add target is searched among all children, not only the filtered ones.
            var functionalItemViewModels = childItems.OfType<IGroupingItemViewModel>().ToList();

            IFunctionalItemViewModel vm = null;
            if (defaultAddCommand.ShowTimer == Visibility.Visible)
            {
                vm = GetDefaultGroupingTimerViewModel(functionalItemViewModels);
            }
            else if (defaultAddCommand.ShowSceneSets == Visibility.Visible)
            {
                vm = GetDefaultGroupingSceneSetViewModel(functionalItemViewModels);
            }

            // When no target is found, the previous AddCommand is kept but its label is cleared to
            // an empty string.
            AddCommand = vm != null ? vm.AddCommand : AddCommand;
            AddCommandString = vm != null ? vm.AddCommandString : string.Empty;
            ConfigureMenuItemVisibility(collectionViewOfChildren);
        }
        
        private IFunctionalItemViewModel GetDefaultGroupingSceneSetViewModel(System.Collections.Generic.IList<IGroupingItemViewModel> functionalItemViewModels)
        {
            return functionalItemViewModels.FirstOrDefault(g => g.ChannelTypeUrn == "de.selsatia.schema.channels.SceneSet");
        }

        /// <summary>
        /// Picks by fixed priority. A Timer group comes first, then SwitchTime, then SwitchTimeSet.
        /// If a device has SwitchTime and SwitchTimeSet groups but no Timer group, the SwitchTime
        /// group is returned. If it has none of these, the result is null.
        /// </summary>
        private IFunctionalItemViewModel GetDefaultGroupingTimerViewModel(System.Collections.Generic.IList<IGroupingItemViewModel> functionalItemViewModels)
        {
            var viewModel = functionalItemViewModels.FirstOrDefault(g => g.ChannelTypeUrn == "de.selsatia.schema.channels.Timer");
            if (viewModel == null)
            {
                viewModel = functionalItemViewModels.FirstOrDefault(g => g.ChannelTypeUrn == "de.selsatia.schema.channels.SwitchTime");
            }

            if (viewModel == null)
            {
                viewModel = functionalItemViewModels.FirstOrDefault(g => g.ChannelTypeUrn == "de.selsatia.schema.channels.SwitchTimeSet");
            }

            return viewModel;
        }
    }
}
