/*
 * Wraps a devices decorator and adds a check that the matched device is paired. ViewModel,
 * GetMatchingDevice and every navigation call are forwarded to the inner decorator. After
 * navigation it observes the provider's collection of paired devices. Once right away, and then on
 * each Remove or Reset, it takes the inner decorator's matching device, and if that device's
 * DeviceId is null or empty it shows a dialog built from the pairing-needed metadata.
 * OnNavigatedFrom disposes the collection listener. The dialog is shown directly, without going
 * through a dispatcher.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Regions;
using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;

namespace Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation
{
    public class MustHavePairedDeviceViewModelIncarnator<T> : NotifyBindableBase, IMustHavePairedDeviceViewModelIncarnatorDecorator<T>
        where T : class
    {
        private readonly IMustHaveDevicesViewModelIncarnatorDecorator<T> mustHaveDevicesIncarnator;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// The field's result type is INoDeviceAssignedDialogViewModel while the constructor takes
        /// a creator of the WithNavigateDirectlyToDevice type. The assignment compiles through
        /// Func's covariant result type.
        /// </summary>
        private readonly Func<NoDeviceAssignedDialogMetaData, IIdObject, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator;
        private readonly NoDeviceAssignedDialogMetaData pairingNeededMetaData;
        private readonly IDialogService dialogService;
        private IWeakEventListenerHost observePairedDevicesCollection;

        /// <summary>
        /// The parameter allDevices is stored as devicesCollectionProvider.
        /// </summary>
        public MustHavePairedDeviceViewModelIncarnator(IMustHaveDevicesViewModelIncarnatorDecorator<T> mustHaveDeviceIncarnator, IDevicesCollectionProvider allDevices, Func<NoDeviceAssignedDialogMetaData, IIdObject, INoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice> noDeviceAssignedDialogViewModelCreator, NoDeviceAssignedDialogMetaData pairingNeededMetaData, IDialogService dialogService)
        {
            this.noDeviceAssignedDialogViewModelCreator = noDeviceAssignedDialogViewModelCreator;
            this.pairingNeededMetaData = pairingNeededMetaData;
            this.dialogService = dialogService;
            this.devicesCollectionProvider = allDevices;
            this.mustHaveDevicesIncarnator = mustHaveDeviceIncarnator;
        }

        public T ViewModel
        {
            get
            {
                return this.mustHaveDevicesIncarnator.ViewModel;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.mustHaveDevicesIncarnator.OnNavigatedTo(navigationContext);
            // Observation starts after the inner decorator has handled navigation. The check after
            // it covers a device that is already unpaired on arrival.
            this.ObservePairedDevicesCollection();
            this.ShowDialogIfExistingDeviceIsNotPaired();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return this.mustHaveDevicesIncarnator.IsNavigationTarget(navigationContext);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.mustHaveDevicesIncarnator.OnNavigatedFrom(navigationContext);
            // The inner decorator leaves first, and then the collection listener is disposed.
            this.UnregisterObserving();
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            return this.mustHaveDevicesIncarnator.ReceiveWeakEvent(managerType, sender, e);
        }

        /// <summary>
        /// The online-device decorator calls this to find the device whose connection it watches.
        /// </summary>
        public IPhysicalDeviceModel GetMatchingDevice()
        {
            return this.mustHaveDevicesIncarnator.GetMatchingDevice();
        }

        private static bool IsNotPaired(IPhysicalDeviceModel arg)
        {
            // A device with a null or empty DeviceId counts as not paired. The argument itself
            // must not be null.
            return string.IsNullOrEmpty(arg.DeviceId);
        }

        private void ObservePairedDevicesCollection()
        {
            this.observePairedDevicesCollection = new WeakEventListenerHost();
            // The paired-devices collection is fetched once per navigation, and the listener is
            // tied to the new host.
            new CollectionObserverFactory().Observe(this.devicesCollectionProvider.GetAllPairedDevices()).OnChangeDo(this.OnPairedDevicesChanged).Register(this.observePairedDevicesCollection);
        }

        private void UnregisterObserving()
        {
            this.observePairedDevicesCollection?.WeakEventListenerCollection?.DisposeItemsAndClear();
            this.observePairedDevicesCollection = null;
        }

        private void OnPairedDevicesChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj)
        {
            // Only Remove and Reset run the check again. Add, Replace and Move are ignored.
            switch (obj.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.ShowDialogIfExistingDeviceIsNotPaired();
                    break;
            }
        }

        private void ShowDialogIfExistingDeviceIsNotPaired()
        {
            // The matching device is fetched again from the inner decorator on every check rather
            // than cached.
            var physicalDevice = this.mustHaveDevicesIncarnator.GetMatchingDevice();
            if (physicalDevice != null && IsNotPaired(physicalDevice))
            {
                this.ShowDialog(physicalDevice.Id);
            }
        }

        private void ShowDialog(IIdObject id)
        {
            var dialogViewModel = this.noDeviceAssignedDialogViewModelCreator?.Invoke(this.pairingNeededMetaData, id);
            // Called directly on the current thread; the returned task is not awaited.
            this.dialogService.ShowDialogAsync(dialogViewModel);
        }
    }
}
