/*
 * Hosts several data point lists in one sorted view, keeps the selection in a single list, and
 * persists the chosen data point ids and the scroll position under keys built from SettingsKey.
 * Setting IsOpen to true starts each list's data load; on the UI thread it then restores the
 * scroll position in library mode, restores the saved selection if none is set yet, subscribes to
 * that list's selection changes, and finally initializes the list with the current filter. Closing
 * drops those subscriptions. A selection change in one list clears the other lists, updates
 * SelectedDataPoint, which saves the selection while open, and refreshes OkCommand. OK publishes
 * the selected points of all lists through a shared command.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Linq;
    using System.Collections;

    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Windows.Data;
    using System.Windows.Input;
    using Core.Contracts.Device;
    using Contracts.DataPoints;
    using Ui.Interfaces.DataPoints;

    using Selsatia.Sollemex.Core.Interfaces;
    using Contracts.Navigation;
    using Contracts.ProjectSettings;


    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Universal.Extensions;
    using Selsatia.Sollemex.Core.Contracts;

    public class DataPointHostSmallViewModel : ViewModelBase, IDataPointHostSmallViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Both keys get a dot and SettingsKey appended, so SettingsKey "Logic" gives
        /// "Core.DataPointHostSmallViewModel.VerticalScrollPosition.Logic".
        /// </summary>
        private const string VerticalPositionKey = "Core.DataPointHostSmallViewModel.VerticalScrollPosition";
        private const string DataPointKey = "Core.DataPointHostSmallViewModel.DataPoint";

        private readonly IViewSettingsRepository viewSettingsRepository;

        private ListCollectionView dataPointLists;
        private bool isOpen;
        private string searchText;
        private bool acceptsEventing;
        private bool acceptsReading;
        private bool acceptsWriting;
        private IDataPointInfo selectedDataPoint;
        private string settingsKey;
        private double verticalPosition;

        public DataPointHostSmallViewModel(IViewSettingsRepository viewSettingsRepository, IEnumerable<IDataPointListViewModel> lists)
        {
            this.viewSettingsRepository = viewSettingsRepository;
            
            // The lists are copied into a new List, and CustomSort orders them by ascending Prio,
            // so a list with Prio 20 shows before one with Prio 30.
            DataPointLists = new ListCollectionView(new List<IDataPointListViewModel>(lists))
                       {
                           CustomSort = new DataPointListSorter()
                       };

            // Can-execute is re-evaluated when OnSelectedDataPointChanged calls
            // RaiseCanExecuteChanged on this DelegateCommand.
            OkCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(this.ExecuteOkCommand, this.CanExecuteOkCommand);
        }

        public ICommand OkCommand { get; private set; }

        public ListCollectionView DataPointLists
        {
            get { return dataPointLists; }
            private set { this.SetProperty(ref dataPointLists, value, () => this.DataPointLists); }
        }
      
        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                // SetProperty returns false for an unchanged value, so lists are refiltered only
                // on a real change.
                if (!this.SetProperty(ref searchText, value, () => this.SearchText))
                {
                    return;
                }

                // Each list is filtered with the current flags and selection; changing the Accepts
                // flags alone does not refilter, so they take effect on the next search change or
                // on opening.
                foreach (var viewModel in DataPointLists)
                {
                    ((IDataPointListViewModel)viewModel).Filter(SearchText, AcceptsReading, AcceptsWriting, AcceptsEventing, SelectedDataPoint);
                }
            }
        }

        public bool AcceptsEventing
        {
            get { return acceptsEventing; }

            set
            {
                this.SetProperty(ref acceptsEventing, value, () => this.AcceptsEventing);
            }
        }

        public bool AcceptsReading
        {
            get { return acceptsReading; }

            set
            {
                this.SetProperty(ref acceptsReading, value, () => this.AcceptsReading);
            }
        }

        public bool AcceptsWriting
        {
            get { return acceptsWriting; }

            set
            {
                this.SetProperty(ref acceptsWriting, value, () => this.AcceptsWriting);
            }
        }

        public bool IsOpen
        {
            get { return this.isOpen; }
            
            set
            {
                // Re-setting the same value does nothing, so lists are not reloaded and tokens are
                // not registered twice.
                if (!this.SetProperty(ref this.isOpen, value, () => this.IsOpen))
                {
                    return;
                }

                if (value)
                {
                    foreach (var dataPointListViewModel in DataPointLists.OfType<IDataPointListViewModel>())
                    {
                        // Each closure captures its own list through temp.
                        var temp = dataPointListViewModel;
                        // Both continuations run on the synchronization context captured here, so
                        // they touch bound properties on the UI thread; Initialize runs only after
                        // the first continuation has restored settings and subscribed.
                        dataPointListViewModel.InitializeDataPointCollection()
                                              .ContinueWith(
                                                  p =>
                                                      {
                                                          // The field is set directly and change is raised by
                                                          // hand, so the restored position is not written
                                                          // straight back through the VerticalPosition setter.
                                                          if (this.IsLibrary)
                                                          {
                                                              verticalPosition = this.GetVerticalPosition();
                                                              this.RaisePropertyChanged(() => this.VerticalPosition);
                                                          }

                                                          // The setter ignores null, so once a point is
                                                          // selected later lists skip restoring.
                                                          if (this.SelectedDataPoint == null)
                                                          {
                                                              this.LoadSettings();
                                                          }

                                                          // Subscribing after LoadSettings means restoring
                                                          // this list's saved selection does not trigger
                                                          // OnSelectedDataPointChanged; the token is keyed by
                                                          // the list's Prefix so closing can remove it.
                                                          this.RegisterToken(
                                                              temp.SelectedDatapoints.AddCollectionChangeHandler(
                                                                  this.OnSelectedDataPointChanged),
                                                              temp.Prefix);
                                                      },
                                                  TaskScheduler.FromCurrentSynchronizationContext())
                                              .ContinueWith(p => temp.Initialize(this.SearchText, this.AcceptsReading, this.AcceptsWriting, this.AcceptsEventing, this.SelectedDataPoint),
                                                            TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
                else
                {
                    foreach (var dataPointListViewModel in DataPointLists.OfType<IDataPointListViewModel>())
                    {
                        // Removes the handler registered for this list on opening, so a closed
                        // host no longer reacts to selection changes.
                        this.UnregisterToken(dataPointListViewModel.Prefix);
                    }
                }
            }
        }

        public bool IsLibrary { get; set; }

        public IDataPointInfo SelectedDataPoint
        {
            get
            {
                return this.selectedDataPoint;
            }

            set
            {
                // A null value, for example from an emptied selection, is ignored, so the last
                // non-null point is kept.
                if (value == null)
                {
                    return;
                }
                
                if (!SetProperty(ref selectedDataPoint, value, () => SelectedDataPoint))
                {
                    return;
                }

                // Points assigned while closed are held but not persisted.
                if (!this.IsOpen)
                {
                    return;
                }

                this.SaveSettings();
            }
        }

        public string SettingsKey
        {
            get { return this.settingsKey; }

            set
            {
                this.SetProperty(ref this.settingsKey, value, () => this.SettingsKey);
            }
        }

        public double VerticalPosition
        {
            get { return this.verticalPosition; }

            set
            {
                if (!this.SetProperty(ref this.verticalPosition, value, () => this.VerticalPosition))
                {
                    return;
                }

                if (!this.IsLibrary)
                {
                    return;
                }

                this.SaveVerticalPosition();
            }
        }

        /// <summary>
        /// Same key form that LoadSettings reads and SaveSettings writes.
        /// </summary>
        public string GetFullSettingsKey()
        {
            return string.Format("{0}.{1}", DataPointKey, this.SettingsKey);
        }

        /// <summary>
        /// Returns 0 when there is no SettingsKey or nothing has been stored for it yet.
        /// </summary>
        private double GetVerticalPosition()
        {
            if (string.IsNullOrEmpty(this.SettingsKey))
            {
                return 0;
            }

            string key = string.Format("{0}.{1}", VerticalPositionKey, this.SettingsKey);

            if (!this.viewSettingsRepository.Contains(key))
            {
                return 0;
            }

            return this.viewSettingsRepository.Get<double>(key);
        }

        /// <summary>
        /// Without a SettingsKey the position lives only in memory.
        /// </summary>
        private void SaveVerticalPosition()
        {
            if (string.IsNullOrEmpty(this.SettingsKey))
            {
                return;
            }
            this.viewSettingsRepository.Set(string.Format("{0}.{1}", VerticalPositionKey, this.SettingsKey), this.verticalPosition);
        }

        private void OnSelectedDataPointChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var selectionChanged = sender as INotifyCollectionChanged;

            if (selectionChanged == null)
            {
                return;
            }

            foreach (var dataPointListViewModel in DataPointLists.OfType<IDataPointListViewModel>())
            {
                // Reset notifications are skipped for every list, so they neither change
                // SelectedDataPoint nor clear other lists.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    continue;
                }

                // The sender is matched by reference to find which list raised the change.
                if (ReferenceEquals(selectionChanged, dataPointListViewModel.SelectedDatapoints))
                {
                    // The most recently added item becomes SelectedDataPoint.
                    var model = dataPointListViewModel.SelectedDatapoints.LastOrDefault();
                    SelectedDataPoint = model == null ? null : model.Model;
                    ((Microsoft.Practices.Prism.Commands.DelegateCommand)OkCommand).RaiseCanExecuteChanged();
                }
                else 
                {
                    // Clearing every other list keeps the selection within one list, which
                    // SaveSettings relies on.
                    dataPointListViewModel.ClearSelection();
                }
            }
        }

        /// <summary>
        /// The first saved id decides which list owns the selection; only the first list containing
        /// it is restored. For saved ids A, B, X where that list holds A and B, both are selected,
        /// X is skipped, and SelectedDataPoint becomes A's model.
        /// </summary>
        private void LoadSettings()
        {
            if (string.IsNullOrEmpty(SettingsKey))
            {
                return;
            }

            string key = string.Format("{0}.{1}", DataPointKey, SettingsKey);

            if (viewSettingsRepository.Contains(key))
            {
                // select the corresponding datapoint

                var datapoint = viewSettingsRepository.Get<IEnumerable<string>>(key);
                var first = datapoint.FirstOrDefault();
                foreach (var list in DataPointLists.OfType<IDataPointListViewModel>())
                {
                    // Lists whose data has not been loaded yet are passed over.
                    if (list.DataPoints == null)
                    {
                        continue;
                    }

                    if (list.DataPoints.OfType<IDataPointViewModel>().Any(x => x.Id.Id == first))
                    {
                        list.ClearSelection();
                        foreach (var id in datapoint)
                        {
                            var dataPointModel = list.DataPoints.OfType<IDataPointViewModel>().FirstOrDefault(x => x.Id.Id == id);
                            if (dataPointModel == null)
                            {
                                continue;
                            }

                            dataPointModel.IsSelected = true;
                            list.SelectedDatapoints.Add(dataPointModel);
                        }

                        var model = list.SelectedDatapoints.FirstOrDefault();
                        // Unlike the change handler, this takes the first selected item, and
                        // assigning it saves the selection again while open.
                        SelectedDataPoint = model == null ? null : model.Model;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the ids of the first list in sort order that has a selection; when no list has
        /// one, the previously stored ids stay untouched.
        /// </summary>
        private void SaveSettings()
        {
            if (string.IsNullOrEmpty(this.SettingsKey))
            {
                return;
            }

            foreach (var dataPointListViewModel in DataPointLists.OfType<IDataPointListViewModel>())
            {
                if (!dataPointListViewModel.SelectedDatapoints.Any())
                {
                    continue;
                }

                this.viewSettingsRepository.Set(this.GetFullSettingsKey(), dataPointListViewModel.SelectedDatapoints.Select(p => p.Id.Id).ToArray());
                break;
            }
        }

        #region OK command

        /// <summary>
        /// OK stays disabled until a data point has been selected.
        /// </summary>
        private bool CanExecuteOkCommand()
        {
            return this.SelectedDataPoint != null;
        }

        /// <summary>
        /// Collects the selected points of every list and passes them to the shared
        /// DataPointSelected command with a null target.
        /// </summary>
        private void ExecuteOkCommand()
        {
            Selsatia.Sollemex.Core.DataPoints.Commands.DataPointSelected.Execute(
                DataPointLists.OfType<IDataPointListViewModel>().SelectMany(x => x.SelectedDatapoints).ToArray(), null);
        }

        #endregion

    
        /// <summary>
        /// Lists sort by ascending Prio; objects that are not lists sort after lists, and two such
        /// objects compare equal.
        /// </summary>
        private class DataPointListSorter : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                IDataPointListViewModel xString = x as IDataPointListViewModel;
                IDataPointListViewModel yString = y as IDataPointListViewModel;

                if (xString == null)
                {
                    return yString != null ? 1 : 0;
                }

                if (yString == null)
                {
                    return -1;
                }

                return xString.Prio.CompareTo(yString.Prio);
            }

            #endregion
        }


    }
}
