using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    /// <summary>
    /// Datapoint viewmodel, wich represent a row in the datapoint overview.
    /// </summary>
    public class DataPointHostSmallViewModel : ViewModelBase, IDataPointHostSmallViewModel
    {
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

        /// <summary>
        /// Initializes a new instance of the DataPointHostSmallViewModel class.
        /// </summary>
        public DataPointHostSmallViewModel(IViewSettingsRepository viewSettingsRepository, IEnumerable<IDataPointListViewModel> lists)
        {
            this.viewSettingsRepository = viewSettingsRepository;
            // The lists are copied into a new List so the view owns its own source; CustomSort
            // orders them by Prio, lowest first.
            this.DataPointLists = new ListCollectionView(new List<IDataPointListViewModel>(lists)) { CustomSort = new DataPointListSorter() };
            this.OkCommand = new DelegateCommand(ExecuteOkCommand, CanExecuteOkCommand);
        }

        /// <summary>
        /// Gets the command to set the new datapoint.
        /// </summary>
        public ICommand OkCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the datapoint collections.
        /// </summary>
        public ListCollectionView DataPointLists
        {
            get
            {
                return this.dataPointLists;
            }

            private set
            {
                this.SetProperty(ref this.dataPointLists, value, "DataPointLists");
            }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }

            set
            {
                // The lists are refiltered only when the text really changed; the Accepts flags
                // raise no refilter of their own and only take effect with the next search text or
                // open.
                if (!this.SetProperty(ref this.searchText, value, "SearchText"))
                {
                    return;
                }

                foreach (IDataPointListViewModel dataPointListViewModel in this.DataPointLists)
                {
                    dataPointListViewModel.Filter(this.SearchText, this.AcceptsReading, this.AcceptsWriting, this.AcceptsEventing, this.SelectedDataPoint);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the show only eventing datapoints.
        /// </summary>
        public bool AcceptsEventing
        {
            get
            {
                return this.acceptsEventing;
            }

            set
            {
                this.SetProperty(ref this.acceptsEventing, value, "AcceptsEventing");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the show only reading datapoints.
        /// </summary>
        public bool AcceptsReading
        {
            get
            {
                return this.acceptsReading;
            }

            set
            {
                this.SetProperty(ref this.acceptsReading, value, "AcceptsReading");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view model should be filtered to only show the datapoints that support writing.
        /// </summary>
        public bool AcceptsWriting
        {
            get
            {
                return this.acceptsWriting;
            }

            set
            {
                this.SetProperty(ref this.acceptsWriting, value, "AcceptsWriting");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the popup should be opened.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }

            set
            {
                // Opening and closing act only on a real change, so setting the same value twice
                // neither reloads lists nor drops tokens.
                if (!this.SetProperty(ref this.isOpen, value, "IsOpen"))
                {
                    return;
                }

                if (value)
                {
                    // grab data for all the list models
                    foreach (IDataPointListViewModel listViewModel in this.DataPointLists)
                    {
                        // The loop variable is copied so each continuation keeps hold of its own
                        // list.
                        var temp = listViewModel;
                        // The first continuation runs on the UI thread after the device's data
                        // points are built; the second runs after it, so handlers are registered
                        // and settings loaded before Initialize filters the list.
                        listViewModel.InitializeDataPointCollection().ContinueWith(
                              task =>
                              {
                                  // get the saved general vertical position but only use this for library. non library views should save their own position.
                                  if (this.IsLibrary)
                                  {
                                      // The backing field is set directly so the VerticalPosition
                                      // setter does not write the just-read value straight back to
                                      // the settings.
                                      this.verticalPosition = this.GetVerticalPosition();
                                      this.RaisePropertyChanged(() => this.VerticalPosition);
                                  }

                                  // load the selected item from settings
                                  if (this.SelectedDataPoint == null)
                                  {
                                      // A selection already made in this session wins over the
                                      // stored one.
                                      this.LoadSettings();
                                  }

                                  // register eventhandler to remember selected items of this list when it's closed and reopened.
                                  this.RegisterToken(
                                      temp.SelectedDatapoints.AddCollectionChangeHandler(this.OnSelectedDataPointChanged), temp.Prefix);
                              },
                              TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith(
                                  task =>
                                  {
                                      // initialize the datapoint list - this could be done at creation, but we do it now for better performance at startup and when searching.
                                      // but, when changing projects, projectidentifer etc. the device changes and therefor we need to reload the datapoint list anyway.
                                  temp.Initialize(this.SearchText, this.AcceptsReading, this.AcceptsWriting, this.AcceptsEventing, this.SelectedDataPoint);
                                  },
                                  TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
                else
                {
                    foreach (IDataPointListViewModel listViewModel in this.DataPointLists)
                    {
                        // Dropping the handlers on close means selection changes while closed are
                        // neither tracked nor saved.
                        this.UnregisterToken(listViewModel.Prefix);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is library.
        /// </summary>
        public bool IsLibrary
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the selected data point.
        /// </summary>
        public IDataPointInfo SelectedDataPoint
        {
            get
            {
                return this.selectedDataPoint;
            }

            set
            {
                // Null is ignored, so the selection can never be cleared through this property and
                // OK stays enabled once something was chosen.
                if (value == null)
                {
                    return;
                }

                if (this.SetProperty(ref this.selectedDataPoint, value, "SelectedDataPoint") == false)
                {
                    return;
                }

                // update selected item for settings if popup is open
                if (this.IsOpen == false)
                {
                    // While closed, selection changes are not written to the settings.
                    return;
                }

                this.SaveSettings();
            }
        }

        /// <summary>
        /// Gets or sets the settings key.
        /// </summary>
        public string SettingsKey
        {
            get
            {
                return this.settingsKey;
            }

            set
            {
                this.SetProperty(ref this.settingsKey, value, "SettingsKey");
            }
        }

        /// <summary>
        /// Gets or sets the vertical scroll position.
        /// </summary>
        public double VerticalPosition
        {
            get
            {
                return this.verticalPosition;
            }

            set
            {
                // only save vertical position if this instance is the librarys view
                if (this.SetProperty(ref this.verticalPosition, value, "VerticalPosition") && this.IsLibrary)
                {
                    this.SaveVerticalPosition();
                }
            }
        }

        private double GetVerticalPosition()
        {
            // Without a SettingsKey nothing is stored, and the position falls back to the top.
            if (string.IsNullOrEmpty(this.SettingsKey))
            {
                return 0;
            }

            // The key combines the fixed prefix and SettingsKey, e.g.
            // "Core.DataPointHostSmallViewModel.VerticalScrollPosition.Main" for the key "Main".
            var storageKey = string.Format("{0}.{1}", VerticalPositionKey, this.SettingsKey);
            if (!this.viewSettingsRepository.Contains(storageKey))
            {
                return 0;
            }

            return this.viewSettingsRepository.Get<double>(storageKey);
        }

        private void SaveVerticalPosition()
        {
            if (string.IsNullOrEmpty(this.SettingsKey))
            {
                return;
            }

            this.viewSettingsRepository.Set(string.Format("{0}.{1}", VerticalPositionKey, this.SettingsKey), this.verticalPosition);
        }

        /// <summary>
        /// Handles selection changes of any list; it makes the selection exclusive across lists, so
        /// the list that changed keeps its items and every other list is cleared.
        /// </summary>
        private void OnSelectedDataPointChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var datasourceCollection = sender as INotifyCollectionChanged;

            // The sender must be a collection of data point viewmodels.
            if (datasourceCollection == null)
            {
                return;
            }

            // Check in each list model, if the sender belongs to its selected data point list
            foreach (var dataPointListViewModel in from x in this.DataPointLists.OfType<IDataPointListViewModel>() where e.Action != NotifyCollectionChangedAction.Reset select x)
            {
                // if the list model has the same list as the sender then grab the last item
                // of its selected datapoints, and save is as the selected key
                if (datasourceCollection == dataPointListViewModel.SelectedDatapoints)
                {
                    var result = dataPointListViewModel.SelectedDatapoints.LastOrDefault();
                    // The last item of the changed list becomes the selected point; an empty list
                    // yields null, which the SelectedDataPoint setter ignores.
                    this.SelectedDataPoint = result == null ? null : result.Model;
                    // OkCommand is declared as ICommand, so this relies on the instance being a
                    // DelegateCommand.
                    ((DelegateCommand)this.OkCommand).RaiseCanExecuteChanged();
                }

                // if only the newly added one should be selected of a list (only for live lists relevant) newly added list cleare all others
                else
                {
                    dataPointListViewModel.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Restores the stored selection into the first list that contains the first stored id; ids
        /// missing from that list are skipped.
        /// </summary>
        private void LoadSettings()
        {
            if (string.IsNullOrEmpty(this.SettingsKey))
            {
                return;
            }

            var storageKey = string.Format("{0}.{1}", DataPointKey, this.SettingsKey);

            if (!this.viewSettingsRepository.Contains(storageKey))
            {
                return;
            }

            var selectedDataPoints = this.viewSettingsRepository.Get<IEnumerable<string>>(storageKey);

            var firstSelectedDataPoint = selectedDataPoints.FirstOrDefault();

            foreach (var dataPointListViewModel in from x in this.DataPointLists.OfType<IDataPointListViewModel>()
                                                   where x.DataPoints != null
                                                   select x)
            {
                // Lists whose data points are not yet built (DataPoints null) are skipped above,
                // so a stored selection may match only a later list.
                if (dataPointListViewModel.DataPoints.OfType<IDataPointViewModel>().Any(x => x.Id.Id == firstSelectedDataPoint))
                {
                    dataPointListViewModel.ClearSelection();
                    foreach (var selectedId in selectedDataPoints)
                    {
                        var id = selectedId;
                        var selectedDataPoint = dataPointListViewModel.DataPoints.OfType<IDataPointViewModel>().FirstOrDefault(x => x.Id.Id == id);
                        if (selectedDataPoint == null)
                        {
                            continue;
                        }

                        // IsSelected is set as well so the row shows as selected, not only counted
                        // in SelectedDatapoints.
                        selectedDataPoint.IsSelected = true;
                        dataPointListViewModel.SelectedDatapoints.Add(selectedDataPoint);
                    }

                    var firstItem = dataPointListViewModel.SelectedDatapoints.FirstOrDefault();
                    // The first restored item becomes the selected point; if none were found, null
                    // is passed and ignored by the setter.
                    this.SelectedDataPoint = firstItem == null ? null : firstItem.Model;

                    // Only one list gets the restored selection.
                    break;
                }
            }
        }

        private void SaveSettings()
        {
            if (string.IsNullOrEmpty(this.SettingsKey))
            {
                return;
            }

            var storageKey = string.Format("{0}.{1}", DataPointKey, this.SettingsKey);

            // Only the first list, in Prio order, that has a selection is saved, as an array of
            // ids under the same key LoadSettings reads.
            foreach (var dataPointListViewModel in from x in this.DataPointLists.OfType<IDataPointListViewModel>() where x.SelectedDatapoints.Any() select x)
            {
                this.viewSettingsRepository.Set(storageKey, dataPointListViewModel.SelectedDatapoints.Select(p => p.Id.Id).ToArray());
                break;
            }
        }

        /// <summary>
        /// Checks whether the OK command can be executed.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CanExecuteOkCommand()
        {
            return this.SelectedDataPoint != null;
        }

        /// <summary>
        /// Executes the OK command.
        /// </summary>
        private void ExecuteOkCommand()
        {
            // Hands on the selected points of all lists at once, in list order.
            Commands.DataPointSelected.Execute(this.DataPointLists.OfType<IDataPointListViewModel>().SelectMany(x => x.SelectedDatapoints).ToArray(), null);
        }

        private class DataPointListSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                var xdataPoint = x as IDataPointListViewModel;
                var ydataPoint = y as IDataPointListViewModel;

                if (xdataPoint == null)
                {
                    // Non-list items sort after list items; two non-list items count as equal.
                    return ydataPoint != null ? 1 : 0;
                }

                if (ydataPoint == null)
                {
                    return -1;
                }

                // Lower Prio sorts first.
                return xdataPoint.Prio.CompareTo(ydataPoint.Prio);
            }
        }
    }
}
