/*
 * Presents the node library as three filtered, sorted views (actions, basic nodes and events) over
 * one synced collection of node metadata view models built from the controller's logic nodes. For
 * each node type it keeps the highest package version seen, unless a manual filter pins another
 * version, and only nodes of the chosen version pass the filters. Added nodes update the latest
 * versions. Any collection change or filter change raises notifications for all three views, so
 * bindings fetch freshly built views.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Sollemex.LogicModule.Editor.Controller;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Models;

    using Prism.Events;

    public class LogicPageLibraryBarViewModel : ViewModelBase, ILogicPageLibraryBarViewModel, INotifyPropertyChanged, IDataPointParameterEditorHost
    {
        /// <summary>
        /// Highest package version seen per node type, kept as the original string; filled in the
        /// constructor and whenever items are added.
        /// </summary>
        private readonly IDictionary<string, string> latestVersions;

        /// <summary>
        /// Version pinned per node type; when a type has an entry here, it overrides the
        /// latestVersions entry for filtering.
        /// </summary>
        private readonly IDictionary<string, string> manualVersionFilters;

        /// <summary>
        /// Stays null when the controller has no LogicNodes; Dispose and the view getters tolerate
        /// that.
        /// </summary>
        private readonly ObservableSyncedViewModelCollection<INodeMetadataModel, NodeMetadataViewModel> nodeMetadataViewModels;

        private int selectedTabIndex;

        public LogicPageLibraryBarViewModel(
            INodeLibraryController controller,
            ILogicApplicationEntryPoint logicApplicationEntryPoint,
            IEventAggregator eventAggregator,
            Func<INodeMetadataModel, NodeMetadataViewModel> nodeMetadataViewModelFactory,
            IAsyncResultNotifier asyncResultNotifier)
        {
            this.Controller = controller ?? throw new ArgumentNullException(nameof(controller));
            if (nodeMetadataViewModelFactory == null)
            {
                throw new ArgumentNullException(nameof(nodeMetadataViewModelFactory));
            }

            this.EventAggregator = eventAggregator;
            this.AsyncResultNotifier = asyncResultNotifier;
            this.manualVersionFilters = new Dictionary<string, string>();
            this.latestVersions = new Dictionary<string, string>();

            if (this.Controller?.LogicNodes != null)
            {
                var logicNodes = this.Controller.LogicNodes;
                // The synced collection mirrors logicNodes through the factory and reports changes
                // to NodeMetadataViewModelCollectionChanged; the loop then seeds latestVersions
                // from the nodes already present.
                this.nodeMetadataViewModels = new ObservableSyncedViewModelCollection<INodeMetadataModel, NodeMetadataViewModel>(logicNodes, nodeMetadataViewModelFactory, this.NodeMetadataViewModelCollectionChanged);
                foreach (var model in logicNodes)
                {
                    this.UpdateLatestVersion(model);
                }
            }

            this.ApplicationEntryPoint = logicApplicationEntryPoint;
        }

        public ICollectionView ActionTemplates
        {
            get
            {
                // A new view is built on every read, so raising PropertyChanged for this property
                // is how bindings pick up changed filters; the other two template properties
                // follow the same pattern with their own category.
                var view = new CollectionViewSource { Source = this.nodeMetadataViewModels }.View;
                view.Filter = this.GetFilter("ACTION");
                view.SortDescriptions.Add(new SortDescription(nameof(INodeMetadataModel.LocalizedName), ListSortDirection.Ascending));
                return view;
            }
        }

        public ILogicApplicationEntryPoint ApplicationEntryPoint { get; }

        public ICollectionView BasicModuleTemplates
        {
            get
            {
                var view = new CollectionViewSource { Source = this.nodeMetadataViewModels }.View;
                view.Filter = this.GetFilter("NODE");
                view.SortDescriptions.Add(new SortDescription(nameof(INodeMetadataModel.LocalizedName), ListSortDirection.Ascending));
                return view;
            }
        }

        public IEventAggregator EventAggregator { get; set; }

        public IAsyncResultNotifier AsyncResultNotifier { get; set; }

        public ICollectionView EventTemplates
        {
            get
            {
                var view = new CollectionViewSource { Source = this.nodeMetadataViewModels }.View;
                view.Filter = this.GetFilter("EVENT");
                view.SortDescriptions.Add(new SortDescription(nameof(INodeMetadataModel.LocalizedName), ListSortDirection.Ascending));
                return view;
            }
        }

        public int SelectedTabIndex
        {
            get
            {
                return this.selectedTabIndex;
            }

            set
            {
                this.SetProperty(ref this.selectedTabIndex, value);
            }
        }

        public IDataPointInfo SelectedDataPointInfo => null;

        private INodeLibraryController Controller { get; }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "All ViewModels following the same pattern")]
        public async void ExecuteWhenControllerIsDone(Action action)
        {
            // The action runs only after the controller's file processing task has completed; as
            // an async void method, the caller cannot await it.
            await this.Controller.ProcessFilesTask;
            action();
        }

        public void ResetManualVersionFilter(string nodeType)
        {
            // Removing a type that has no pin does nothing; nodes of that type fall back to their
            // latest version.
            this.manualVersionFilters.Remove(nodeType);
            this.RaiseNodeProperties();
        }

        public void SetManualVersionFilter(string nodeType, string version)
        {
            this.manualVersionFilters[nodeType] = version;
            this.RaiseNodeProperties();
        }

        public bool VersionFilter(INodeMetadataModel node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            // A pin wins over the latest version. An unpinned node's type is expected in
            // latestVersions, since the indexer throws for a missing key. The match is an exact
            // string comparison, so a pin of "1.0" does not match a package version "1.0.0".
            var version = this.manualVersionFilters.ContainsKey(node.Type)
                ? this.manualVersionFilters[node.Type]
                : this.latestVersions[node.Type];
            return node.NodePackage.Version == version;
        }

        public override void Dispose()
        {
            base.Dispose();
            this.nodeMetadataViewModels?.Dispose();
        }

        private void NodeMetadataViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Only additions update latestVersions; every kind of change still refreshes the three
            // views.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var model in args.NewItems.OfType<NodeMetadataModel>())
                {
                    this.UpdateLatestVersion(model);
                }
            }

            this.RaiseNodeProperties();
        }

        private Predicate<object> GetFilter(string category)
        {
            return o =>
                {
                    var nodeMetadataViewModel = o as INodeMetadataViewModel;
                    // The category is upper-cased invariantly before comparing, so "Action" and
                    // "action" both match "ACTION". Items that are not INodeMetadataViewModel, or
                    // that have no model, are excluded.
                    return nodeMetadataViewModel?.Model != null
                    && this.VersionFilter(nodeMetadataViewModel.Model)
                    && nodeMetadataViewModel.Model.Category.ToUpper(CultureInfo.InvariantCulture)
                    == category;
                };
        }

        private void RaiseNodeProperties()
        {
            this.RaisePropertyChanged(() => this.BasicModuleTemplates);
            this.RaisePropertyChanged(() => this.EventTemplates);
            this.RaisePropertyChanged(() => this.ActionTemplates);
        }

        private void UpdateLatestVersion(INodeMetadataModel node)
        {
            if (node == null)
            {
                return;
            }

            // The first version seen for a type is stored unparsed. Later versions are compared as
            // System.Version, per numeric component: a stored "1.2" against an incoming "1.10"
            // gives 1.2 < 1.10, so "1.10" replaces it, where a string comparison would keep "1.2".
            // Version.Parse throws on strings it cannot read.
            if (!this.latestVersions.ContainsKey(node.Type))
            {
                this.latestVersions.Add(node.Type, node.NodePackage.Version);
            }
            else
            {
                var latestVersion = Version.Parse(this.latestVersions[node.Type]);
                var currentVersion = Version.Parse(node.NodePackage.Version);
                if (latestVersion < currentVersion)
                {
                    this.latestVersions[node.Type] = node.NodePackage.Version;
                }
            }
        }
    }
}
