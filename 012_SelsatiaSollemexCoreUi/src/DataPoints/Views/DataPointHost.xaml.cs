/*
 * Lists the data point controls of every device view model and, once all of them are initialized,
 * sets the starting expand state of their expanders. It also routes grid selections into
 * scroll-and-focus behaviour. Loaded collects the controls and subscribes to ClosedProjectEvent. A
 * closed project unhooks the controls, disposes the view model and sets isDisposed. The next
 * Loaded then reloads data points from the devices and collects the controls again.
 */
using Prism.Events;
using Prism.Regions;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
  /// <summary>
  /// Interaction logic for DataPointHost.xaml
  /// </summary>
  [ViewSortHint("400")]
  public partial class DataPointHost : UserControl
  {
    private readonly IDataPointHostViewModel viewModel;
    private readonly IEventAggregator eventAggregator;
    private bool isDisposed;
    /// <summary>
    /// The number of Loaded events still to handle with the starting layout. It is set to the
    /// control count on each collect.
    /// </summary>
    private int loadControlsCount;
    /// <summary>
    /// Only the most recently found grid is kept, so only that grid's SelectionChanged handler is
    /// removed on close.
    /// </summary>
    private RadGridView radGridView;
    private readonly List<Expander> expanders = new List<Expander>();
    private SubscriptionToken closedToken;
    public List<Control> UserControlsInItemsControl { get; }

    public DataPointHost(IDataPointHostViewModel viewModel, IRegionResetter regionResetter, IEventAggregator eventAggregator)
    {
      this.UserControlsInItemsControl = new List<Control>();
      this.viewModel = viewModel;
      this.eventAggregator = eventAggregator;
      this.DataContext = viewModel;

      regionResetter.AddUndisposableControl(this);

      InitializeComponent();
    }

    /// <summary>
    /// Runs through the dispatcher when a project closes. Each device control's Loaded handler is
    /// removed before the view model is disposed and the flag is set.
    /// </summary>
    private void OnProjectClosed()
    {

      foreach (IDataPointDeviceControlViewModel deviceControlVieModel in viewModel.DeviceControlViewModels)
      {
        foreach (Control dataPointControl in deviceControlVieModel.DataPointControls)
        {
          if (dataPointControl.GetType() != typeof(ContentControl))
          {
            UserControlsInItemsControl.Add(dataPointControl);
            dataPointControl.Loaded -= ItemsControlDatapointInitialized;
          }
        }
      }

      ((DataPointHostViewModel)viewModel).Dispose();
      isDisposed = true;
      closedToken.Dispose();
      if (radGridView != null)
      {
        radGridView.SelectionChanged -= RadGridViewSelectionChanged;
      }
    }

    /// <summary>
    /// Removes the handlers from the previous set before clearing it, so calling this again does
    /// not attach Loaded twice. Controls whose exact type is ContentControl are skipped, but
    /// subclasses of ContentControl are kept.
    /// </summary>
    private void DataPointHostLoaded()
    {
      foreach (Control control in UserControlsInItemsControl)
      {
        control.Loaded -= ItemsControlDatapointInitialized;
      }

      UserControlsInItemsControl.Clear();
      expanders.Clear();

      foreach (IDataPointDeviceControlViewModel deviceControlVieModel in viewModel.DeviceControlViewModels)
      {
        if (deviceControlVieModel != null)
        {
          foreach (Control dataPointControl in deviceControlVieModel.DataPointControls)
          {
            if (dataPointControl.GetType() != typeof(ContentControl))
            {
              UserControlsInItemsControl.Add(dataPointControl);
              dataPointControl.Loaded += ItemsControlDatapointInitialized;
            }
          }
        }
      }

      loadControlsCount = UserControlsInItemsControl.Count;
    }

    private void ItemsControlDatapointInitialized(object sender, EventArgs e)
    {
      // Acts only once every collected control is initialized. Earlier Loaded events do nothing.
      if (UserControlsInItemsControl.All(u => u.IsInitialized))
      {
        if (sender is Control control)
        {
          Expander expander = control.GetVisualChild<Expander>();
          if (expander != null)
          {
            bool isExpanded = expander.IsExpanded;
            // The expander is opened before the grid lookup, and its prior state is kept in
            // isExpanded for restoring later.
            expander.IsExpanded = true;
            if (!expanders.Contains(expander))
            {
              expanders.Add(expander);

              radGridView = expander.GetVisualChild<RadGridView>();
              if (radGridView != null)
              {
                radGridView.SelectionChanged += RadGridViewSelectionChanged;
              }
            }

            // The first loadControlsCount events set the starting layout, where only the control
            // named "UserControlDatapointList" stays expanded. For example, with three controls
            // the first three qualifying events set that layout, and later ones restore each
            // expander's prior state.
            if (loadControlsCount > 0)
            {
              loadControlsCount -= loadControlsCount > 0 ? 1 : 0;
              expander.IsExpanded = control.Name.Equals("UserControlDatapointList");
            }
            else
            {
              expander.IsExpanded = isExpanded;
            }
          }
        }
      }
    }

    private void RadGridViewSelectionChanged(object sender, SelectionChangeEventArgs e)
    {
      if (sender is RadGridView radGridView)
      {
        Expander expander = radGridView.GetVisualParent<Expander>();
        if (expander != null)
        {
          expander.IsExpanded = true;

          // A pending ScrollIntoViewObject expands the matching device entry and every group, then
          // scrolls to the item. Clearing the object afterwards makes each request scroll only
          // once.
          if (radGridView.DataContext is IBigDataPointListViewModelBase vm && vm.ScrollIntoViewObject != null)
          {
            foreach (IDataPointDeviceControlViewModel deviceControlViewModel in this.viewModel.DeviceControlViewModels)
            {
              if (deviceControlViewModel?.Model != null && deviceControlViewModel.Model.Equals(vm.PhysicalDevice))
              {
                deviceControlViewModel.Expanded = true;
              }
            }

            radGridView.ExpandAllGroups();
            radGridView.ScrollIntoView(vm.ScrollIntoViewObject);
            vm.ScrollIntoViewObject = null;

            // Focus is given at background priority so that it comes after the scroll and layout
            // work.
            Dispatch.Action(() => { radGridView.Focus(); }, DispatcherPriority.Background, true);
          }
        }
      }
    }

    #region UI Event Handlers

    private void DataPointHost_OnLoaded(object sender, RoutedEventArgs e)
    {
      if (DesignerProperties.GetIsInDesignMode(this) == false)
      {
        this.DataPointHostLoaded();
        this.closedToken = this.eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(_ => Dispatch.Action(() => this.OnProjectClosed(), DispatcherPriority.Normal, true));
      }

      // Set after a project close. The data points are reloaded and the controls collected again
      // so that the list reflects the new devices.
      if (this.isDisposed)
      {
        this.viewModel.ReloadDataPointsFromDevices();
        this.DataPointHostLoaded();
        this.isDisposed = false;
      }
    }

    #endregion
  }
}
