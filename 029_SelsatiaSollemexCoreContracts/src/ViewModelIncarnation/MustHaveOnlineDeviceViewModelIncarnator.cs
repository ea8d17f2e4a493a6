/*
 * Wraps a paired-device decorator and adds a check that the matched device is online. ViewModel
 * and every navigation call go to the inner decorator first. After navigation it takes the inner
 * decorator's matching device, gets that device's connection from the pool and watches the
 * connection's State. On arrival, and on each State change, an offline connection for a device
 * with a non-empty DeviceId leads to a dialog built from the online-needed metadata, shown through
 * the dispatcher. OnNavigatedFrom disposes the listener, and observation starts again on the next
 * OnNavigatedTo.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Regions;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation
{
    public class MustHaveOnlineDeviceViewModelIncarnator<T> : NotifyBindableBase, IMustHaveOnlineDeviceViewModelIncarnatorDecorator<T>
            where T : class
    {
        /// <summary>
        /// This is the inner decorator that every navigation call is forwarded to and that supplies
        /// the matching device.
        /// </summary>
        private readonly IMustHavePairedDeviceViewModelIncarnatorDecorator<T> mustHaveDevicesIncarnator;
        private readonly Func<NoDeviceAssignedDialogMetaData, IIdObject, INoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice> noDeviceAssignedDialogViewModelCreator;
        private readonly NoDeviceAssignedDialogMetaData onlineDeviceNeededMetaData;
        private readonly IDialogService dialogService;
        private readonly IStatefulConnectionPool statefulConnectionPool;
        /// <summary>
        /// This host owns the state listener. It is created anew in ObserveDeviceState and cleared
        /// in UnregisterObserving.
        /// </summary>
        private IWeakEventListenerHost observeDeviceState;
        /// <summary>
        /// This field and the connection are set in ObserveDeviceState and read by the offline
        /// check. The connection is left unchanged when no matching device is found.
        /// </summary>
        private IPhysicalDeviceModel physicalDeviceModel;
        private IStatefulDeviceConnection statefulDeviceConnection;

        public MustHaveOnlineDeviceViewModelIncarnator(IMustHavePairedDeviceViewModelIncarnatorDecorator<T> mustHaveDeviceIncarnator, Func<NoDeviceAssignedDialogMetaData, IIdObject, INoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice> noDeviceAssignedDialogViewModelCreator, NoDeviceAssignedDialogMetaData onlineDeviceNeededMetaData, IDialogService dialogService, IStatefulConnectionPool statefulConnectionPool)
        {
            this.mustHaveDevicesIncarnator = mustHaveDeviceIncarnator;
            this.noDeviceAssignedDialogViewModelCreator = noDeviceAssignedDialogViewModelCreator;
            this.onlineDeviceNeededMetaData = onlineDeviceNeededMetaData;
            this.dialogService = dialogService;
            this.statefulConnectionPool = statefulConnectionPool;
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
            // The inner decorator runs first because the matching device comes from it. The
            // immediate check then shows the dialog for a device that is already offline, without
            // waiting for a state change.
            this.ObserveDeviceState();
            this.ShowDialogIfExistingDeviceIsOffline();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return this.mustHaveDevicesIncarnator.IsNavigationTarget(navigationContext);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.mustHaveDevicesIncarnator.OnNavigatedFrom(navigationContext);
            // The inner decorator is notified before this decorator's own listener is disposed.
            this.UnregisterObserving();
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            return this.mustHaveDevicesIncarnator.ReceiveWeakEvent(managerType, sender, e);
        }

        private void ObserveDeviceState()
        {
            // When no device matches, no connection is fetched and nothing is observed.
            this.physicalDeviceModel = this.mustHaveDevicesIncarnator.GetMatchingDevice();

            if (this.physicalDeviceModel != null)
            {
                this.statefulDeviceConnection = this.statefulConnectionPool.GetConnection(this.physicalDeviceModel.DeviceId);

                this.observeDeviceState = new WeakEventListenerHost();
                // Each change of the connection's State calls OnDeviceStateChanged. Registering
                // with the host keeps the listener alive until UnregisterObserving disposes it.
                PropertyObserverFactory.CreateStatic(this.statefulDeviceConnection, () => this.statefulDeviceConnection.State, param => this.OnDeviceStateChanged(), false)
                        .Register(this.observeDeviceState);
            }
        }

        private void OnDeviceStateChanged()
        {
            this.ShowDialogIfExistingDeviceIsOffline();
        }

        private void UnregisterObserving()
        {
            // The null-conditional calls make this do nothing when observation never started, for
            // example when no device matched.
            this.observeDeviceState?.WeakEventListenerCollection?.DisposeItemsAndClear();
            this.observeDeviceState = null;
        }

        private void ShowDialogIfExistingDeviceIsOffline()
        {
            // A device with an empty DeviceId counts as not paired in
            // MustHavePairedDeviceViewModelIncarnator, so only devices that have a DeviceId get
            // the offline dialog.
            if (this.statefulDeviceConnection?.State == ConnectionState.Offline && !string.IsNullOrEmpty(this.physicalDeviceModel.DeviceId))
            {
                this.ShowDialog(this.physicalDeviceModel.Id);
            }
        }

        private void ShowDialog(IIdObject id)
        {
            // The dialog view model is built from the online-needed metadata and the device's Id.
            var dialogViewModel = this.noDeviceAssignedDialogViewModelCreator?.Invoke(this.onlineDeviceNeededMetaData, id);
            // Showing the dialog is queued through Dispatch.Action at normal priority rather than
            // called inline, and the returned task is not awaited.
            Dispatch.Action(() => { this.dialogService.ShowDialogAsync(dialogViewModel); }, DispatcherPriority.Normal);
        }
    }
}
