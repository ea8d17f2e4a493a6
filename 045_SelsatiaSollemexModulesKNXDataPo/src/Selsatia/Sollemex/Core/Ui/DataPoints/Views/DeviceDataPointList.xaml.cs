/*
 * Code-behind for a Telerik grid of device data points, grouped first by parent name and then by
 * channel. The constructor binds the view model, installs a custom keyboard command provider,
 * subscribes to a Prism refresh event outside design mode and registers the control with the
 * resetter. On a refresh event, rows that belong to the affected device are re-committed, and
 * grouping is rebuilt afterwards. When a cell in a column whose unique name ends in "NewValue" is
 * edited, GDS value updates on that data point are paused from the start of the edit to its end,
 * and a committed value is then passed to the view model.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
   public partial class DeviceDataPointList
   {
      readonly IDeviceDataPointFlatListViewModel viewModel;
      /// <summary>
      /// Set when an edit begins and read when it ends, so that the pause and the resume of GDS
      /// updates act on the same data point. It is null when the row's context is not a
      /// DeviceDataPointViewModel.
      /// </summary>
      IDeviceDataPointViewModel currentDataPointViewModel;

      static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceDataPointList));

      /// <summary>
      /// The functionality inside this ctor is still required so that the control will be constructed correctly inside of the design-time tool (VisualStudio)
      /// </summary>
      public DeviceDataPointList()
      {
         InitializeComponent();
      }

      public DeviceDataPointList(IDeviceDataPointFlatListViewModel viewModel, IControlResetter controlresetter, IEventAggregator eventAggregator)
      {
         // The data context is assigned before InitializeComponent, so the bindings the XAML
         // creates resolve against the view model from the start.
         DataContext = viewModel;
         this.viewModel = viewModel;
         InitializeComponent();

         GridViewDataPoints.KeyboardCommandProvider = new CustomTelerikDatagridKeyboardCommandProvider(GridViewDataPoints);

         if (!DesignerProperties.GetIsInDesignMode(this))
         {
            var ev = eventAggregator.GetEvent<DeviceDatapointRefreshEvent>();
            // The event delivers to handlers through this context, which lets RefreshDatagrid work
            // on the grid. A new SynchronizationContext is used when none is current.
            ev.SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            ev.Subscribe(RefreshDatagrid);
         }
         UpdateDataPointGrouping();

         controlresetter.AddUnreachableControl(this);
      }

      void UpdateDataPointGrouping()
      {
         // Clearing first keeps repeated calls after each refresh from stacking duplicate group
         // levels.
         GridViewDataPoints.GroupDescriptors.Clear();

         var parentGroupDescriptor = new GroupDescriptor<IDeviceDataPointViewModel, string, string>
         {
            GroupingExpression = dpvm => dpvm.ParentName,
            GroupSortingExpression = grouping => grouping.FirstOrDefault().ParentName,
            SortDirection = ListSortDirection.Ascending
         };

         var channelGroupDescriptor =
            new GroupDescriptor<IDeviceDataPointViewModel, string, ISmartIndex>
            {
               GroupingExpression = dataPointViewModel => dataPointViewModel.DisplayChannelName,
               GroupSortingExpression = grouping => grouping.FirstOrDefault().SortIndex,
               SortDirection = ListSortDirection.Ascending
            };

         GridViewDataPoints.GroupDescriptors.Add(parentGroupDescriptor);
         GridViewDataPoints.GroupDescriptors.Add(channelGroupDescriptor);
      }
      void RefreshDatagrid(SelsatiaEventArgs model)
      {
         try
         {
            // If the payload is not an IServiceObject or has a null Id, no rows are touched and
            // only the grouping is rebuilt.
            var affectedDevice = model.Any as IServiceObject;
            if (affectedDevice?.Id != null)
            {
               if (GridViewDataPoints?.Items != null && GridViewDataPoints.Items.Any())
               {
                  GridViewDataPoints.GroupDescriptors.Clear();
                  // The items are copied to a list before the loop, because editing an item can
                  // change the view while it is being enumerated.
                  foreach (var deviceDataPointViewModel in GridViewDataPoints.Items.OfType<IDeviceDataPointViewModel>().ToList())
                  {
                     if (deviceDataPointViewModel != null && deviceDataPointViewModel.ParentIDs.Contains(affectedDevice.Id))
                     {
                        UpdateGridViewItem(deviceDataPointViewModel);
                     }
                  }
               }
            }

            UpdateDataPointGrouping();
         }
         catch (Exception exception)
         {
            // Exceptions are logged and not rethrown, so a failed refresh leaves the view running.
            Log.Error(exception);
         }
      }

      void UpdateGridViewItem(IDeviceDataPointViewModel item)
      {
         // Calling EditItem and then CommitEdit makes the collection view re-evaluate the item, so
         // the grid redraws it with current values.
         GridViewDataPoints.Items.EditItem(item);
         GridViewDataPoints.Items.CommitEdit();
      }
      void DeviceDataPointListOnInitialized(object sender, EventArgs e)
      {
         viewModel.ShowBusyIndicator = true;

         // The first delegate loads the data and the second clears the busy indicator set above.
         // The dispatcher, an emptiness check on the collection and 1500 are passed on to
         // DelayedOperation.
         DelayedOperation.Execute(() => { viewModel.LoadDataContext(); }, () => { viewModel.ShowBusyIndicator = false; }, Dispatcher, () => viewModel.DataPointViewModelCollection.IsEmpty(), 1500);
      }

      void GridViewDeviceDPsOnBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
      {
         currentDataPointViewModel = ((FrameworkElement)e.Row).DataContext as DeviceDataPointViewModel;
         // This pause is matched by EnableGdsValueUpdates when the edit ends, so incoming GDS
         // values do not overwrite the cell while it is being typed in.
         DisableGdsValueUpdates(e.Cell);
         ((FrameworkElement)e.Row).BringIntoView();
      }
      void GridViewDeviceDPsOnCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
      {
         EnableGdsValueUpdates(e.Cell);

         var deviceDataPointViewModel = ((FrameworkElement)e.Cell).DataContext as DeviceDataPointViewModel;
         if (deviceDataPointViewModel != null && e.EditAction == GridViewEditAction.Commit)
         {
            viewModel.SetNewGdsValue(e.Cell.DataColumn.UniqueName, deviceDataPointViewModel);
            // The row-edit cancel is queued at Background priority, so it runs after the current
            // edit-ended handling completes.
            Dispatch.Action(() => RadGridViewCommands.CancelRowEdit.Execute(null), DispatcherPriority.Background, true);
         }
         // The event is marked handled whether the edit was committed or cancelled.
         e.Handled = true;
      }

      void EnableGdsValueUpdates(GridViewCell cell)
      {
         if (cell != null 
            && cell.DataColumn?.UniqueName != null 
            && currentDataPointViewModel != null 
            && cell.DataColumn.UniqueName.EndsWith("NewValue"))
         {
            currentDataPointViewModel.Model.MonitorValues.EnableGdsValueUpdates();
         }
      }
      void DisableGdsValueUpdates(GridViewCell cell)
      {
         if (cell != null
            && cell.DataColumn?.UniqueName != null
            && currentDataPointViewModel != null
            && cell.DataColumn.UniqueName.EndsWith("NewValue"))
         {
            currentDataPointViewModel.Model.MonitorValues.DisableGdsValueUpdates();
         }
      }

      void OnGridViewDataPointsSorted(object sender, GridViewSortedEventArgs e)
      {
         // When a column's sort is cleared, the grid falls back to ascending SortIndex order
         // rather than being left unsorted.
         if (e.Column.SortingState == SortingState.None)
         {
            GridViewDataPoints.SortDescriptors.Clear();
            GridViewDataPoints.SortDescriptors.Add(new SortDescriptor() { Member = nameof(IDeviceDataPointViewModel.SortIndex), SortDirection = ListSortDirection.Ascending });   
         }
      }
   }
}
