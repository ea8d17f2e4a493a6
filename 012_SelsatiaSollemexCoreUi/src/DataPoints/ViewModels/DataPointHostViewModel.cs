/*
 * Keeps one device control view model for each physical device supplied by the device collection
 * provider, each built by the injected creator function. Reload rebuilds the whole list and
 * attaches a collection observer to the device collection. After that, Add events append controls,
 * Remove events drop the control with the matching device Id, and Reset rebuilds from the
 * provider. Dispose disposes the controls, clears the list and forgets the observed collection.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public class DataPointHostViewModel : NotifyBindableBase, IDataPointHostViewModel
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly Func<IPhysicalDeviceModel, IDataPointDeviceControlViewModel> dataPointDeviceControlViewModelCreator;
        /// <summary>
        /// Holds the collection instance that currently has an observer, typed as object because it
        /// is only compared by reference.
        /// </summary>
        private object observedDevices;

        public DataPointHostViewModel(
            IDevicesCollectionProvider allDevicesCollectionProvider,
            Func<IPhysicalDeviceModel, IDataPointDeviceControlViewModel> dataPointDeviceControlViewModelCreator)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.dataPointDeviceControlViewModelCreator = dataPointDeviceControlViewModelCreator;
            ReloadDataPointsFromDevices();
        }

        /// <summary>
        /// Mutated in place and never replaced, so bindings to the collection stay valid through
        /// reloads and resets.
        /// </summary>
        public ObservableCollection<IDataPointDeviceControlViewModel> DeviceControlViewModels { get; private set; } = new ObservableCollection<IDataPointDeviceControlViewModel>();

        public void ClearDataPointsFromDevices()
        {
            DeviceControlViewModels.Clear();
        }

        /// <summary>
        /// Rebuilds the list and then observes the device collection; an observer is registered
        /// only once per collection instance.
        /// </summary>
        public void ReloadDataPointsFromDevices()
        {
            InitializeDeviceControls();

            var devices = allDevicesCollectionProvider.GetAllPhysicalDevices();
            // If the provider returns the same instance again, the existing observer still covers
            // it, and registering again would handle each change twice.
            if (ReferenceEquals(devices, observedDevices))
            {
                return;
            }

            observedDevices = devices;
            new CollectionObserverFactory()
                .Observe(devices)
                .OnChangeDo(DeviceCollectionChanged)
                .Register(this);
        }

        private void AddDeviceAsControl(IPhysicalDeviceModel physicalDeviceModel)
        {
            var controlViewModel = dataPointDeviceControlViewModelCreator.Invoke(physicalDeviceModel);
            DeviceControlViewModels.Add(controlViewModel);
        }

        private void DeviceCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Reset change the list; other actions are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        // Items that are not physical devices are skipped.
                        if (newItem is IPhysicalDeviceModel model)
                        {
                            AddDeviceAsControl(model);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        if (oldItem is IPhysicalDeviceModel physicalDeviceModel &&
                            DeviceControlViewModels.Any())
                        {
                            // Controls are matched by their model's Id, not by reference, and only
                            // the first match is removed for each removed device.
                            var match = DeviceControlViewModels.FirstOrDefault(
                                control => control.Model.Id.Equals(physicalDeviceModel.Id));
                            if (match != null)
                            {
                                DeviceControlViewModels.Remove(match);
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset carries no item lists, so the list is rebuilt from the provider's
                    // current devices.
                    InitializeDeviceControls();
                    break;
            }
        }

        private void InitializeDeviceControls()
        {
            DeviceControlViewModels.Clear();
            foreach (IPhysicalDeviceModel physicalDeviceModel in allDevicesCollectionProvider
                .GetAllPhysicalDevices())
            {
                AddDeviceAsControl(physicalDeviceModel);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The observer went with base.Dispose, so the next reload registers it again.
            observedDevices = null;
            // Only controls of the concrete DataPointDeviceControlViewModel type are disposed;
            // others are just removed from the list.
            foreach (IDataPointDeviceControlViewModel dataPointDeviceControlViewModel in DeviceControlViewModels)
                (dataPointDeviceControlViewModel as DataPointDeviceControlViewModel)?.Dispose();
            ClearDataPointsFromDevices();
            DeviceControlViewModels.Clear();
        }
    }
}
