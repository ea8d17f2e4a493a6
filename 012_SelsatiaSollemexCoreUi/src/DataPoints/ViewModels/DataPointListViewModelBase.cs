/*
 * Keeps a searchable, selectable list of data point view models built from every physical device
 * that the devices provider reports. Derived classes supply the header, prefix and priority, and
 * the creator delegate that turns one device into its view models. The constructor observes the
 * device collection, so added devices append their points and removals rebuild the list through
 * InitializeDataPointCollection. Filter stores the search text and operation flags in fields,
 * installs a predicate on the default view of DataPoints and then adjusts SelectedDatapoints. The
 * expanded state and the selection are saved in the view settings repository under keys built from
 * Prefix.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public abstract class DataPointListViewModelBase : ViewModelBase, IDataPointListViewModel, IDragDropInfo
    {
        private readonly IDevicesCollectionProvider allDevicesProvider;
        /// <summary>
        /// Stays null when Prefix is null or empty, like selectedDataPointsKey.
        /// </summary>
        private readonly string isExpandedKey;
        /// <summary>
        /// When false, every Filter call empties the selection; when true, Filter adds the
        /// requested point to it.
        /// </summary>
        private readonly bool isSelectionPersistent;
        private readonly string selectedDataPointsKey;
        /// <summary>
        /// The three accept flags start true in the constructor, so until the first Filter call
        /// every operation type passes.
        /// </summary>
        private bool acceptsEventing;
        private bool acceptsReading;
        private bool acceptsWriting;
        private bool isExpanded;
        private IDataPointViewModel itemInView;
        private ObservableCollection<IDataPointViewModel> selectedDataPoints;
        private bool showBusyIndicator;
        private string searchText;

        public abstract string Header { get; }

        public abstract string Prefix { get; }

        public abstract int Prio { get; protected set; }

        public string Context { get; private set; }

        public SelsatiaObservableCollection<IDataPointViewModel> DataPoints
        {
            // The getter creates a collection if none exists, so callers never see null.
            get { return dataPoints ?? ( dataPoints = new SelsatiaObservableCollection<IDataPointViewModel>() ); }
            protected set
            {
                // Assigning a new collection gives it its own default view, which has no filter
                // until Filter runs again.
                if ( ReferenceEquals( value, dataPoints ) )
                {
                    return;
                }
                dataPoints = value;
                if ( value == null )
                {
                    dataPoints = new SelsatiaObservableCollection<IDataPointViewModel>();
                }
                OnPropertyChanged( () => DataPoints );
            }
        }

        public string DragDropMessage
        {
            get
            {
                // With an empty selection there is no drag text at all.
                if ( !SelectedDatapoints.Any() )
                {
                    return null;
                }
                // Only the first and last names are shown, so a selection of Pump, Fan and Valve
                // gives "Pump ... Valve".
                var ret = SelectedDatapoints.First().Model.EntityName;
                if ( SelectedDatapoints.Count > 1 )
                {
                    ret += " ... ";
                    ret += SelectedDatapoints.Last().Model.EntityName;
                }
                return ret;
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if ( value.Equals( isExpanded ) )
                {
                    return;
                }
                // The new value is written to the repository before the field changes and before
                // listeners are notified.
                ViewSettingsRepository.Set( isExpandedKey, value );
                isExpanded = value;
                OnPropertyChanged( () => IsExpanded );
            }
        }

        public IDataPointViewModel ItemInView
        {
            get { return itemInView; }
            set
            {
                // Listeners are notified on every assignment, even when the value is unchanged.
                itemInView = value;
                OnPropertyChanged( () => ItemInView );
            }
        }

        public ObservableCollection<IDataPointViewModel> SelectedDatapoints
        {
            get { return selectedDataPoints; }
            private set
            {
                if ( ReferenceEquals( value, selectedDataPoints ) )
                {
                    return;
                }
                selectedDataPoints = value;
                OnPropertyChanged( () => SelectedDatapoints );
            }
        }

        public bool ShowBusyIndicator
        {
            get { return showBusyIndicator; }
            set
            {
                showBusyIndicator = value;
                OnPropertyChanged( () => ShowBusyIndicator );
            }
        }

        /// <summary>
        /// The derived class must set this before any device is initialized; its result must be an
        /// IList whose items are IDataPointViewModel instances.
        /// </summary>
        protected Func<IPhysicalDeviceModel, object> DataPointViewModelCreator { get; set; }

        protected IViewSettingsRepository ViewSettingsRepository { get; private set; }
        private SelsatiaObservableCollection<IDataPointViewModel> dataPoints = new SelsatiaObservableCollection<IDataPointViewModel>();

        protected DataPointListViewModelBase( IViewSettingsRepository viewSettingsRepository, IDevicesCollectionProvider allDevicesProvider,
                                              bool isSelectionPersistent, string context )
        {
            DataPoints = new SelsatiaObservableCollection<IDataPointViewModel>();
            this.allDevicesProvider = allDevicesProvider;
            this.isSelectionPersistent = isSelectionPersistent;
            Context = context;
            ViewSettingsRepository = viewSettingsRepository;

            // Prefix is read below from the base constructor, before the derived constructor body
            // runs, so it cannot rely on state set there.
            new CollectionObserverFactory().Observe( allDevicesProvider.GetAllPhysicalDevices() ).OnChangeDo( UpdateDataPointCollection ).Register(this);

            if ( !string.IsNullOrEmpty( Prefix ) ) 
            {
                selectedDataPointsKey = $"{Prefix}.SelectedDataPoints";
                isExpandedKey = $"{Prefix}.IsExpanded";
                // With no stored value the list starts expanded; the field is set directly, so
                // nothing is written back.
                isExpanded = !ViewSettingsRepository.Contains( isExpandedKey ) || ViewSettingsRepository.Get<bool>( isExpandedKey );
            }
            SelectedDatapoints = new ObservableCollection<IDataPointViewModel>();
            acceptsEventing = true;
            acceptsReading = true;
            acceptsWriting = true;
        }

        public void ClearSelection()
        {
            SelectedDatapoints.Clear();
            // While points are being created the busy indicator is on, and the stored selection is
            // left untouched.
            if ( !ShowBusyIndicator )
            {
                ViewSettingsRepository.Set( selectedDataPointsKey, new string[ 0 ] );
            }
        }

        public Task InitializeDataPointCollection()
        {
            // The field is cleared directly, and each device then adds its points back in order.
            dataPoints.Clear();
            foreach ( IPhysicalDeviceModel pd in allDevicesProvider.GetAllPhysicalDevices() )
            {
                InitializeDataPoints( pd );
            }
            // The points are created at once, so the task has already ended.
            return Task.CompletedTask;
        }

        public void Filter( string search, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, IDataPointInfo selectedDataPoint )
        {
            searchText = search;
            this.acceptsEventing = acceptsEventing;
            this.acceptsReading = acceptsReading;
            this.acceptsWriting = acceptsWriting;
            // The predicate reads the fields at evaluation time, which is why they are stored
            // first; each call replaces the earlier predicate.
            CollectionViewSource.GetDefaultView( DataPoints ).Filter = item => FilterFunction( (IDataPointViewModel)item );

            if ( !isSelectionPersistent )
            {
                SelectedDatapoints.Clear();
            }
            // A wanted point that this list lacks leaves the selection as it is; without one, the
            // last selected point stays.
            var selectedItem = selectedDataPoint == null
                ? SelectedDatapoints.LastOrDefault()
                : DataPoints.FirstOrDefault( item => item.Id.Id.Equals( selectedDataPoint.Id.Id ) );
            // Only a persistent selection grows here; if the persistent selection is A and B and
            // no point is passed, B is found and already present, so nothing changes.
            if ( selectedItem != null && isSelectionPersistent && !SelectedDatapoints.Contains( selectedItem ) )
            {
                SelectedDatapoints.Add( selectedItem );
            }
        }

        public void Initialize( string search, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, IDataPointInfo selectedDataPoint )
        {
            // Even a persistent selection is emptied first, so with no requested point
            // LastOrDefault in Filter finds nothing.
            SelectedDatapoints.Clear();
            Filter( search, acceptsReading, acceptsWriting, acceptsEventing, selectedDataPoint );
        }

        public override void Dispose()
        {
            // ClearSelection also stores an empty selection unless the busy indicator is on.
            ClearSelection();
            DataPoints.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Derived classes receive a ListCollectionView here to register their own live filtering
        /// properties.
        /// </summary>
        protected abstract void AddAdditionalLiveFilteringProperties( ListCollectionView collectionView);

        private void InitializeDataPoints( IPhysicalDeviceModel device )
        {
            if ( DataPointViewModelCreator == null )
            {
                // The check runs before the busy indicator is raised, so a missing creator leaves
                // that indicator unchanged.
                throw new NullReferenceException( "DataPointViewModelCreator" );
            }
            // While this is true, ClearSelection does not overwrite the stored selection.
            ShowBusyIndicator = true;
            var list = DataPointViewModelCreator( device ) as System.Collections.IList;
            var viewModels = list.Cast<IDataPointViewModel>();
            if ( viewModels != null )
            {
                // The device's points are added as one batch.
                DataPoints.Add(viewModels.ToList() );
                // Every point in the list, not only the new ones, gets this list as its selection
                // provider.
                foreach(var datapoint in DataPoints)
                {
                    datapoint.SelectionProvider = this;
                }
            }
            ShowBusyIndicator = false;
        }

        /// <summary>
        /// A point is shown when it matches the search and supports one of the accepted operations; a
        /// point without a model only has to match the search.
        /// </summary>
        private bool FilterFunction( IDataPointViewModel dataPoint )
        {
            if ( dataPoint == null || !dataPoint.MatchesAdvanced( searchText ) )
            {
                return false;
            }
            if ( dataPoint.Model == null )
            {
                return true;
            }
            var flags = dataPoint.Model.OperationFlags;
            // A point that can only be read, filtered with reading off and writing on, is hidden.
            return ( acceptsEventing && flags.Event ) || ( acceptsReading && flags.Read ) || ( acceptsWriting && flags.Write );
        }

        private void UpdateDataPointCollection( System.Collections.Specialized.NotifyCollectionChangedEventArgs obj )
        {
            switch ( obj.Action )
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Every added device in the notification gets its data points.
                    foreach ( var info in obj.NewItems.OfType<IPhysicalDeviceModel>() )
                    {
                        InitializeDataPoints( info );
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Removal rebuilds the data points from the devices that remain.
                    InitializeDataPointCollection();
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // Reset drops the data points of every device, and the list stays empty until
                    // InitializeDataPointCollection runs again.
                    DataPoints = new SelsatiaObservableCollection<IDataPointViewModel>();
                    break;
                // Replaced or moved devices leave the data points unchanged.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }
    }
}
