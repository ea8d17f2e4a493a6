/*
 * Backs the device catalog tab: the search box text is published as a device library filter
 * through the event aggregator, opening a project clears that box, and expanding or collapsing a
 * catalog tree item also selects it.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Threading;
  using Autofac;
  using Core.Contracts.Device;
  using Selsatia.Sollemex.Modules.KnxDevices.View;
  using Interfaces;
  using Sollemex.CustomControls;
  using Prism.Events;
  using Prism.Regions;
  using Universal.Helper;
  using Universal.Infrastructure;

  /// <summary>
  /// Interaction logic for SelsatiaTabItemDevices.xaml
  /// </summary>
  [ViewSortHint("200")]
  public partial class SelsatiaTabItemDevices : SelsatiaTabItem
  {
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Initializes a new instance of the <see cref="SelsatiaTabItemDevices"/> class.
    /// </summary>
    /// <param name="dataContext">the building and catalog view model</param>
    /// <param name="eventAggregator">the event aggregator</param>
    public SelsatiaTabItemDevices(
        IBuildingAndDevicesItemsViewModel dataContext,
        IEventAggregator eventAggregator)
    {
      this.eventAggregator = eventAggregator;

      // ReSharper disable once DoNotCallOverridableMethodsInConstructor
      this.DataContext = dataContext;

      // ResetTextBox writes to searchTextBoxDevices, which exists only once InitializeComponent
      // below has run.
      this.eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(this.ResetTextBox);

      this.InitializeComponent();
    }

    private void OnTreeViewItemHeaderCatalogExpandedOrCollapsed(object sender, RoutedEventArgs e)
    {
      HandleItemExpandedOrCollapsed(e);
    }

    private void HandleItemExpandedOrCollapsed(RoutedEventArgs e)
    {
      // OriginalSource is used because the routed event bubbles up through parent items, so this
      // picks the item that actually changed, not an outer one; events before the tab is loaded
      // are ignored.
      if (this.IsLoaded is not true || e.OriginalSource is not TreeViewItem expandedDeviceItem)
      {
        return;
      }

      if (expandedDeviceItem.DataContext is ICatalogItemViewModel && expandedDeviceItem.IsLoaded)
      {
        // Selection is queued on the dispatcher rather than set inside the expand handler.
        Dispatch.Action(() => expandedDeviceItem.IsSelected = true, DispatcherPriority.Normal, true);
      }
    }

    private void ResetTextBox(OpenProjectEventArgs e)
    {
      this.searchTextBoxDevices.Text = string.Empty;
    }

    private void DeviceSearchTextBoxEventHandler(object sender, RoutedEventArgs e)
    {
      var filterText = this.searchTextBoxDevices.Text;
      // The full current text is sent on each call, so an empty box is published as an empty
      // filter.
      this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().
          Publish(new DeviceLibraryFilterChangedEventArgs(filterText, false));
    }
  }
}
