/*
 * Hosts the data point workspace: it binds to a decorated view model incarnator, keeps the search
 * box and the sidebar in step with aggregator events, and blocks the main window while the nested
 * list view models are busy. The constructor builds the DataContext before InitializeComponent and
 * then subscribes to the selection, full-screen, filter and device-filter events. On Loaded, the
 * view collects the list view models of its child user controls at background priority. It leaves
 * the busy state once none of them reports ShowBusyIndicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Core.Ui.AddressInformation;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using IViewModel = Selsatia.Sollemex.Core.Contracts.IViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModels.Events;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
  /// <summary>
  /// Interaction logic for DataPointContainerView.xaml
  /// </summary>
  public partial class DataPointContainerView : UserControl, IWeakEventListenerHost
  {
    private readonly IEventAggregator eventAggregator;
    private readonly IEnumerable<IDataPointSidebarViewProvider> datapointSidebarViewProviders;
    private readonly IDataPointContainerViewModelIncarnator<IDataPointContainerViewModel> viewModelIncarnator;

    /// <summary>
    /// Factory that wraps an incarnator with a select-item decorator for a named region.
    /// SetDataContext applies it first.
    /// </summary>
    private readonly Func<IViewModelIncarnator<IDataPointContainerViewModel>, string,
          SelectItemViewModelIncarnatorDecorator<IDataPointContainerViewModel>> createSelectItemDecorator;

    /// <summary>
    /// Factory for the outer must-have-devices decorator, which SetDataContext applies around the
    /// select-item decorator.
    /// </summary>
    private readonly Func<IViewModelIncarnator<IDataPointContainerViewModel>, Predicate<IPhysicalDeviceModel>,
      NoDeviceAssignedDialogMetaData, Contracts.ViewModelIncarnation.MustHaveDevicesViewModelIncarnatorDecorator<IDataPointContainerViewModel>> createMustHaveDecorator;

    /// <summary>
    /// Child list view models whose PropertyChanged is hooked while the busy indicator shows. The
    /// list is emptied and unhooked together once none of them is busy.
    /// </summary>
    private readonly IList<NotifyBindableBase> allUserControlsDataContext = new List<NotifyBindableBase>();
    private readonly IApplication application;

    public DataPointContainerView(
         IDataPointContainerViewModelIncarnator<IDataPointContainerViewModel> viewModelIncarnator,
         Func<IViewModelIncarnator<IDataPointContainerViewModel>, Predicate<IPhysicalDeviceModel>,
      NoDeviceAssignedDialogMetaData, Contracts.ViewModelIncarnation.MustHaveDevicesViewModelIncarnatorDecorator<IDataPointContainerViewModel>> createMustHaveDecorator,
         Func<IViewModelIncarnator<IDataPointContainerViewModel>, string, SelectItemViewModelIncarnatorDecorator<IDataPointContainerViewModel>> createSelectItemDecorator,
         IEventAggregator eventAggregator,
         IEnumerable<IDataPointSidebarViewProvider> datapointSidebarViewProviders,
         AddressInformationHost addressInformatioView,
         IRegionResetter regionResetter, IApplication application)
    {
      this.viewModelIncarnator = viewModelIncarnator;
      this.createMustHaveDecorator = createMustHaveDecorator;
      this.createSelectItemDecorator = createSelectItemDecorator;
      this.eventAggregator = eventAggregator;
      this.datapointSidebarViewProviders = datapointSidebarViewProviders;
      this.application = application;
      // Runs before InitializeComponent, so bindings in the XAML find the decorated incarnator as
      // soon as they are created.
      SetDataContext();
      InitializeComponent();
      this.eventAggregator.GetEvent<DatapointSelectionEvent>().Subscribe(SelectionChangedEventHandler);
      WeakEventListenerCollection = new WeakEventListenerCollection();
      expanderAddresses.Content = addressInformatioView;
      eventAggregator.GetEvent<FullScreenModeEvent>().Subscribe(_ => { this.SetNewBorderStyle(); });
      // Marks this control as one the region resetter must not dispose.
      regionResetter.AddUndisposableControl(this);
      eventAggregator.GetEvent<DatapointFilterEvent>().Subscribe(FilterEventHandler);
      eventAggregator.GetEvent<FilterDeviceDatapointsEvent>().Subscribe(RefreshDeviceDatapointHandler);
    }

    // for xaml designer

    public DataPointContainerView()
    {
      InitializeComponent();
    }

    public WeakEventListenerCollection WeakEventListenerCollection { get; }

    /// <summary>
    /// The box is cleared first, so a null argument leaves the filter empty. A payload that is not
    /// a string also becomes null through the as cast.
    /// </summary>
    private void FilterEventHandler(SelsatiaEventArgs obj)
    {
      searchTextBoxDatapoints.Text = string.Empty;
      if (obj == null)
        return;
      string newFilterText = obj.Any as string;

      searchTextBoxDatapoints.Text = newFilterText;
    }

    /// <summary>
    /// A null payload empties the sidebar. Otherwise the first provider whose CanProvideView
    /// accepts the item supplies the view.
    /// </summary>
    private void SelectionChangedEventHandler(SelsatiaEventArgs args)
    {
      if (args.Any == null)
      {
        expanderSidebar.Content = null;
        return;
      }

      IDataPointSidebarViewProvider provider = datapointSidebarViewProviders.FirstOrDefault(d => d.CanProvideView(args.Any as IDataPointViewModel));
      {
        // The view is rebuilt only when the selected item's Id differs from the Id of the view
        // model behind the current sidebar view. If the selected item has no Id, the
        // null-conditional chain yields null rather than false, so the sidebar is left as it is.
        if (provider != null && (args.Any as IViewModel)?.Id?.Equals(((expanderSidebar.Content as FrameworkElement)?.DataContext as IViewModel)?.Id) == false)
        {
          expanderSidebar.Content = provider.ProvideSidebarView(args.Any as IDataPointViewModel);
        }
      }
    }

    /// <summary>
    /// Wraps the base incarnator as must-have-devices(select-item(base, "DataPointHostRegion")).
    /// The device predicate accepts every device. Passing false skips the OpenedProjectEvent
    /// subscription, so a reopened project does not add a second handler.
    /// </summary>
    private void SetDataContext(bool subscribe = true)
    {
      NoDeviceAssignedDialogMetaData noDeviceMetaData = new NoDeviceAssignedDialogMetaData();
      IViewModelIncarnator<IDataPointContainerViewModel> firstDecoratedViewModelIncarnator = createSelectItemDecorator(viewModelIncarnator, "DataPointHostRegion");
      IViewModelIncarnator<IDataPointContainerViewModel> secondDecoratedViewModelIncarnator = createMustHaveDecorator(
        firstDecoratedViewModelIncarnator, _ => true, noDeviceMetaData);
      this.DataContext = secondDecoratedViewModelIncarnator;
      if (subscribe)
      {
        this.eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(OnOpenProject);
      }
    }

    /// <summary>
    /// On each opened project the search text is cleared through the dispatcher and the incarnator
    /// chain is rebuilt without subscribing again.
    /// </summary>
    private void OnOpenProject(OpenProjectEventArgs obj)
    {
      Dispatch.Action(() => { this.searchTextBoxDatapoints.Text = string.Empty; }, DispatcherPriority.Normal, true);
      SetDataContext(false);
    }

    private void UserControlDatapointContainerViewLoaded(object sender, RoutedEventArgs e)
    {
      // Deferred to background priority so the child user controls and their DataContexts exist
      // before the visual tree is scanned.
      Dispatch.Action(LoadedDispatched, DispatcherPriority.Background, true);
    }

    private void LoadedDispatched()
    {
      busyIndicatorLoading.Visibility = Visibility.Visible;
      application.SetMainWindowIsEnabled(false);
      allUserControlsDataContext.Clear();
      List<UserControl> allUserControls = this.GetVisualChildren<UserControl>().ToList();
      foreach (UserControl userControl in allUserControls)
      {
        // Only controls whose DataContext is both a NotifyBindableBase (so it raises
        // PropertyChanged) and an IListViewModel (so it has ShowBusyIndicator) are tracked.
        if (userControl.DataContext is NotifyBindableBase dataContext && dataContext is IListViewModel)
        {
          dataContext.PropertyChanged += ListViewModelPropertyChanged;
          allUserControlsDataContext.Add(dataContext);
        }
      }

      allUserControls.Clear();
      // Runs the busy check once by hand. If nothing is busy, or no list view model was found, the
      // window is re-enabled at once instead of waiting for an event.
      ListViewModelPropertyChanged(this, new PropertyChangedEventArgs("ShowBusyIndicator"));
      SetNewBorderStyle();
    }

    /// <summary>
    /// Picks the window style when the view sits inside a DataPointContainerWindow. Otherwise it
    /// picks the full-screen style when the main window has WindowStyle.None, and the default style
    /// in every other case. It runs on load and on every FullScreenModeEvent.
    /// </summary>
    private void SetNewBorderStyle()
    {
      Style style = Application.Current.Resources["SelsatiaBorderScreenWindowStyle"] as Style;
      Style defaultStyle = Application.Current.Resources["SelsatiaBorderScreenDefaultStyle"] as Style;
      Style fullScreenStyle = Application.Current.Resources["SelsatiaBorderFullScreenStyle"] as Style;
      if (this.GetVisualParent<SelsatiaWindow>() is DataPointContainerWindow)
      {
        this.borderScreen.Style = style;
      }
      else
      {
        this.borderScreen.Style = Application.Current.MainWindow.WindowStyle == WindowStyle.None ?
          fullScreenStyle :
          defaultStyle;
      }
    }

    private void ListViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("ShowBusyIndicator"))
      {
        // The indicator stays up until every tracked list view model reports ShowBusyIndicator
        // false. At that point all handlers are removed, so this cleanup runs once per load.
        if (!allUserControlsDataContext.Cast<IListViewModel>().Any(d => d.ShowBusyIndicator))
        {
          foreach (NotifyBindableBase viewModel in allUserControlsDataContext)
          {
            viewModel.PropertyChanged -= ListViewModelPropertyChanged;
          }

          allUserControlsDataContext.Clear();
          application.SetMainWindowIsEnabled(true);
          busyIndicatorLoading.Visibility = Visibility.Collapsed;
        }
      }
    }

    /// <summary>
    /// The hosted content must be a DataPointHost, or the cast throws. Each of its data point
    /// controls whose DataContext is a big list view model filters by the current search text.
    /// </summary>
    private void SearchTextBoxDatapointsEventhandler(object sender, RoutedEventArgs e)
    {
      foreach (Control control in ((DataPointHost)ContentControlDataPointHost.Content).UserControlsInItemsControl)
      {
        (control.DataContext as IBigDataPointListViewModelBase)?.FilterDatapointCollection(searchTextBoxDatapoints.Text);
      }
    }

    /// <summary>
    /// Publishes a refresh with a null payload only while a search text is set. With an empty box
    /// the device filter event is ignored.
    /// </summary>
    private void RefreshDeviceDatapointHandler(SelsatiaEventArgs obj)
    {
      if (!string.IsNullOrEmpty(searchTextBoxDatapoints.Text))
      {
        eventAggregator.GetEvent<DeviceDatapointRefreshEvent>().Publish(new SelsatiaEventArgs() { Any = null });
      }
    }
  }
}
