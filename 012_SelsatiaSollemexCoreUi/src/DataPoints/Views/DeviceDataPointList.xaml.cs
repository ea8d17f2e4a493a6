/*
 * Code-behind for a WPF view that shows device data points in a Telerik RadGridView, grouped first
 * by parent name and then by display channel. The constructor binds the view model, installs a
 * custom keyboard command provider, subscribes to a refresh event outside design mode, and queues
 * the grouping setup on the dispatcher. Refresh events re-commit the grid items whose parents
 * match the changed object and then rebuild the grouping. The edit handlers pause GDS value
 * updates for the row being edited and resume them when the cell edit ends, sharing that row's
 * view model through a field.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Prism.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using IDeviceDataPointViewModel = Selsatia.Sollemex.Core.Contracts.DataPoints.IDeviceDataPointViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModels.Events;


namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public partial class DeviceDataPointList
    {
        private readonly IDeviceDataPointFlatListViewModel viewModel;
        /// <summary>
        /// Set when an edit begins and read by both GDS update methods, so they act on the row
        /// whose edit started most recently.
        /// </summary>
        private IDeviceDataPointViewModel currentDataPointViewModel;

        /// <summary>
        /// Only loads the XAML: the view model field stays null and no refresh event is subscribed.
        /// </summary>
        public DeviceDataPointList()
        {
            InitializeComponent();
        }

        public DeviceDataPointList(IDeviceDataPointFlatListViewModel viewModel, IControlResetter controlresetter, IEventAggregator eventAggregator)
        {
            // The data context and field are set before InitializeComponent, so bindings and
            // handlers raised while the XAML loads already see the view model.
            DataContext = viewModel;
            this.viewModel = viewModel;

            InitializeComponent();
            GridViewDataPoints.KeyboardCommandProvider = new CustomTelerikDatagridKeyboardCommandProvider(GridViewDataPoints);

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // IF in normal live mode, register for updating content
                eventAggregator.GetEvent<DeviceDatapointRefreshEvent>().Subscribe(
                    e => Dispatch.Action(() =>
                                             {
                                                 // Runs on the dispatcher at Background priority, so
                                                 // the refresh waits behind input and rendering work.
                                                 RefreshDatagrid(e);
                                             }, DispatcherPriority.Background));
            }

            // Queued rather than called directly, so grouping is set up after the constructor has
            // finished.
            Dispatch.Action(() => UpdateDataPointGrouping(), DispatcherPriority.Normal);
            controlresetter.AddUnreachableControl(this);
        }

        private void UpdateDataPointGrouping()
        {
            // Clearing both collections first lets repeated calls from RefreshDatagrid replace the
            // two group descriptors instead of stacking duplicates.
            GridViewDataPoints.GroupDescriptors.Clear();
            GridViewDataPoints.SortDescriptors.Clear();

            //Group by parent
            var groupDescriptorOne = new GroupDescriptor
                                         {
                                             Member =
                                                 PropertyNameResolver
                                                 .GetPropertyName<IDeviceDataPointViewModel>(ddpvm => ddpvm.ParentName),
                                             SortDirection = ListSortDirection.Ascending
                                         };

            //Group by DisplayChannel
            var groupDescriptorTwo =
                new GroupDescriptor<IDeviceDataPointViewModel, string, int>
                    {
                        GroupingExpression = dataPointViewModel => dataPointViewModel.DisplayChannelName,
                        GroupSortingExpression = grouping => grouping.FirstOrDefault().ParentChannel.ObjectId,
                        SortDirection = ListSortDirection.Ascending
                    };

            // Adding order sets the levels: parent name is the outer group and display channel the
            // inner one.
            GridViewDataPoints.GroupDescriptors.Add(groupDescriptorOne);
            GridViewDataPoints.GroupDescriptors.Add(groupDescriptorTwo);
        }

        private void RefreshDatagrid(Universal.Infrastructure.SelsatiaEventArgs model)
        {
            // If the payload is not an IServiceObject, the cast gives null, and only the
            // regrouping below runs.
            var changedObject = model.Any as Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

            if (changedObject.IsNulll() == false)
            {
                // ToList takes a snapshot before the items are edited. An item is touched only if
                // its ParentIDs contain the changed object's Id.
                GridViewDataPoints.Items.OfType<IDeviceDataPointViewModel>()
                                  .Where(i => i.ParentIDs.Contains(changedObject?.Id)).ToList().Foreach(UpdateGridViewItem);
            }

            Dispatch.Action(() => UpdateDataPointGrouping(), DispatcherPriority.Background);
        }

        private void UpdateGridViewItem(IDeviceDataPointViewModel item)
        {
            // An edit committed with no change makes the collection view re-evaluate this item's
            // sorting and grouping.
            GridViewDataPoints.Items.EditItem(item);
            GridViewDataPoints.Items.CommitEdit();
        }

        private void DeviceDataPointListOnInitialized(object sender, EventArgs e)
        {
            this.viewModel.ShowBusyIndicator = true;
            // The busy flag is raised before loading. The load, the action that clears the flag,
            // the dispatcher, an emptiness check on the collection and 1500 are all handed to
            // DelayedOperation.
            DelayedOperation.Execute(() => { this.viewModel.LoadDataContext(); }, () => { this.viewModel.ShowBusyIndicator = false; }, this.Dispatcher,
                                     () => this.viewModel.DataPointViewModelCollection.IsEmpty(), 1500);
        }

        private void GridViewDeviceDPsOnBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            // Kept so that EnableGdsValueUpdates can reach the same row when the cell edit ends.
            this.currentDataPointViewModel = e.Row.DataContext as IDeviceDataPointViewModel;
            this.DisableGdsValueUpdates(e.Cell);
            e.Row.BringIntoView();
        }

        private void GridViewDeviceDPsOnCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // Runs before the edit action is checked, so updates resume after both commit and
            // cancel.
            this.EnableGdsValueUpdates(e.Cell);
            var dataPointViewModel = e.Cell.DataContext as IDeviceDataPointViewModel;

            if (dataPointViewModel != null)
            {
                switch (e.EditAction)
                {
                    case GridViewEditAction.Commit:
                        // The column's UniqueName tells the view model which value of the data
                        // point to set.
                        this.viewModel.SetNewGdsValue(e.Cell.DataColumn.UniqueName, dataPointViewModel);
                        // Queued at Background priority, so the row leaves edit mode after this
                        // handler returns, once the value has already been passed on.
                        Dispatch.Action(() => RadGridViewCommands.CancelRowEdit.Execute(null), DispatcherPriority.Background);
                        break;
                }
            }

            // Marks the event as handled, so it does not travel further up the element tree.
            e.Handled = true;
        }

        /// <summary>
        /// Enables updates from GDS of <see cref="IGdsValue"/>.
        /// </summary>
        private void EnableGdsValueUpdates(GridViewCell cell)
        {
            if (cell != null)
            {
                // Only a column whose UniqueName ends with the name resolved from the NewValue
                // property expression toggles updates; any other column is ignored.
                if (cell.DataColumn.UniqueName.EndsWith(PropertyNameResolver.GetPropertyName(() => currentDataPointViewModel.Model.MonitorValues.NewValue)))
                {
                    this.currentDataPointViewModel.Model.MonitorValues.EnableGdsValueUpdates();
                }
            }
        }

        /// <summary>
        /// Disables updates from GDS of <see cref="IGdsValue"/>.
        /// </summary>
        private void DisableGdsValueUpdates(GridViewCell cell)
        {
            if (cell != null)
            {
                if (cell.DataColumn.UniqueName.EndsWith(PropertyNameResolver.GetPropertyName(() => currentDataPointViewModel.Model.MonitorValues.NewValue)))
                {
                    this.currentDataPointViewModel.Model.MonitorValues.DisableGdsValueUpdates();
                }
            }
        }
    }
}
