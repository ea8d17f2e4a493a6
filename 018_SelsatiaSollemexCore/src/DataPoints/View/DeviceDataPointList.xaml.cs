/*
 * Code-behind for a data point grid that can be grouped by physical device and channel, with a
 * toggle button switching the grouping on and off. The injected view model serves as both
 * DataContext and event source. Any of its property changes rebuilds an observer over the logical
 * names of all devices, and a replaced data point collection rebuilds the grouping. When a
 * device's logical name changes, that device's rows go through an edit and commit so their group
 * headers follow. Loading starts when the control is initialized, deferred through the dispatcher
 * and a one-shot timer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Model.Base;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Core.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaction logic for DeviceDataPointList.xaml
    /// </summary>
    public partial class DeviceDataPointList : UserControl
    {
        /// <summary>
        /// Resolved from the service locator; builds the observer that watches each device's
        /// logical name.
        /// </summary>
        private ISynchronizedObservedPropertyCollectionFactory synchronizedObservedPropertyCollection;

        private Selsatia.Sollemex.Core.Interfaces.ViewModel.IAllDevicesCollectionProvider allDeviceProvider;

        /// <summary>
        /// Held in a field so the observer stays referenced; it is replaced on every view model
        /// property change while the data point collection is non-null.
        /// </summary>
        private ISynchronizedObservedPropertyCollection<IDeviceModel> deviceObserver;

        public DeviceDataPointList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one calls InitializeComponent itself, after
        /// the view model is subscribed and the services are resolved; the toggle is checked only
        /// once the XAML elements exist.
        /// </summary>
        public DeviceDataPointList(IDeviceDataPointFlatListViewModel viewModel)
        {
            DataContext = viewModel;
            ViewModel = viewModel;
            RegististerPropertyChanges();
            synchronizedObservedPropertyCollection = ServiceLocator.Current.GetInstance<ISynchronizedObservedPropertyCollectionFactory>();
            allDeviceProvider = ServiceLocator.Current.GetInstance<Core.Interfaces.ViewModel.IAllDevicesCollectionProvider>();
            InitializeComponent();
            toggleButtonEnableDisableGrouping.IsChecked = true;
        }

        private IDeviceDataPointFlatListViewModel ViewModel { get; set; }

        private void RegististerPropertyChanges()
        {
            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
        }

        /// <summary>
        /// The property name is not checked, so every change recreates the device observer.
        /// </summary>
        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            ObserveLogicalDeviceNameOfAllPhysicalDevices();
        }

        private void ObserveLogicalDeviceNameOfAllPhysicalDevices()
        {
            if (this.ViewModel.DataPointViewModelCollection != null)
            {
                IServiceObjectReadOnlyCollection devices = allDeviceProvider.GetAllDevices();
                // Only devices implementing IDeviceModel are observed; each yields an expression
                // selecting its LogicalName, and a change calls
                // RefreshGroupingHeaderOfAllChangedEntries with that device.
                deviceObserver = synchronizedObservedPropertyCollection.Create(devices.OfType<IDeviceModel>(), devices, dev => (() => dev.LogicalName), RefreshGroupingHeaderOfAllChangedEntries);
                // The handler is subscribed once; after a new collection arrives, grouping is
                // cleared and rebuilt even if the toggle is unchecked.
                ViewModel.PropertyChanged -= ViewModelOnDataPointCollectionChanged;
                ViewModel.PropertyChanged += ViewModelOnDataPointCollectionChanged;
            }
        }

        private void ViewModelOnDataPointCollectionChanged(object sender, PropertyChangedEventArgs args)
        {
            // The name is resolved from an expression rather than written as a string literal, so
            // renaming the property keeps this comparison correct.
            if (args.PropertyName == PropertyNameResolver.GetPropertyName(() => ViewModel.DataPointViewModelCollection))
            {
                // Null arguments are fine because both handlers ignore them; unchecking first
                // clears the group descriptors, so the checked handler does not add the same
                // groups twice.
                ToggleButtonEnableDisableGroupingOnUnchecked(null, null);
                ToggleButtonEnableDisableGroupingOnChecked(null, null);
            }
        }

        private void RefreshGroupingHeaderOfAllChangedEntries(IDeviceModel device)
        {
            // Rows match when their physical device, cast to IServiceObject, has the same Id as
            // the changed device; ToList takes a snapshot of the matches before any item is
            // edited.
            GridViewDataPoints.Items.OfType<IDeviceDataPointViewModel>().Where(i => ((IServiceObject)i.PhysicalDeviceModel).Id.Equals(device.Id)).ToList().Foreach(item =>
                {
                    // An edit followed by a commit makes the collection view re-evaluate the item,
                    // so it moves under the group header for its new logical name.
                    GridViewDataPoints.Items.EditItem(item);
                    GridViewDataPoints.Items.CommitEdit();
                });
        }

        private void LoadDatas()
        {
            // Ticks at ContextIdle priority after one second; the handler stops the timer on its
            // first tick, so LoadDeviceDatapoints runs once.
            new DispatcherTimer(TimeSpan.FromMilliseconds(1000), DispatcherPriority.ContextIdle,
                                (sender, args) =>
                                    {
                                        var dispatcherTimer = sender as DispatcherTimer;
                                        if (dispatcherTimer != null)
                                        {
                                            dispatcherTimer.Stop();
                                            ViewModel.LoadDeviceDatapoints();
                                        }
                                    },
                                Dispatcher).Start();
        }

        private void DeviceDataPointListOnInitialized(object sender, EventArgs e)
        {
            // The busy indicator is turned on before loading is queued at Background priority, so
            // it is visible while loading waits.
            ViewModel.ShowBusyIndicator = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(LoadDatas));
        }

        private void ToggleButtonEnableDisableGroupingOnChecked(object sender, RoutedEventArgs e)
        {
            toggleButtonEnableDisableGrouping.Content = Resource.RemoveGroupByTextForDeviceDatapointlist;
            // Groups nest by device logical name (ascending), then by channel entity name, and
            // rows within each group sort by the channel's UI sort index.
            GridViewDataPoints.GroupDescriptors.Add(new GroupDescriptor { Member = "PhysicalDeviceModel.LogicalName", SortDirection = ListSortDirection.Ascending });
            GridViewDataPoints.GroupDescriptors.Add(new GroupDescriptor { Member = "ChannelModel.EntityName" });
            GridViewDataPoints.SortDescriptors.Add(new SortDescriptor() { Member = "ChannelModel.UISortIndex", SortDirection = ListSortDirection.Ascending });
            // These columns are hidden because their values already appear in the group headers.
            ColumnChannel.IsVisible = false;
            ColumnPhysicalDevice.IsVisible = false;
        }

        private void ToggleButtonEnableDisableGroupingOnUnchecked(object sender, RoutedEventArgs e)
        {
            toggleButtonEnableDisableGrouping.Content = Resource.EnableGroupByTextForDeviceDatapointlist;
            // Only the group descriptors are cleared here; the sort descriptors stay in place.
            GridViewDataPoints.GroupDescriptors.Clear();
            ColumnChannel.IsVisible = true;
            ColumnPhysicalDevice.IsVisible = true;
        }
    }
}
