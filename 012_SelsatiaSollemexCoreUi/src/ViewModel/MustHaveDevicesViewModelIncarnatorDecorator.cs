/*
 * Wraps another view model incarnator and adds one check: it shows a no-device-assigned dialog if
 * no physical device passes the supplied type filter. The check runs when the wrapped view is
 * navigated to, and again whenever a device is later removed. ViewModel, IsNavigationTarget and
 * both navigation calls are forwarded to the wrapped incarnator. On navigation to, it forwards
 * first, then listens to the all-devices collection through a weak collection-change manager, then
 * checks once. On navigation from, it drops that listener before forwarding. The dialog view model
 * is built once in the constructor from the metadata.
 */
using System.Collections.Specialized;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Core.Ui.Dialogs;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class MustHaveDevicesViewModelIncarnatorDecorator<T> : BindableBase, IViewModelIncarnator<T>, IWeakEventListener where T : class
    {
        private readonly IViewModelIncarnator<T> incarnator;

        private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;

        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeManagerProvider;

        private readonly IDialogService dialogService;


        /// <summary>
        /// Applied to each physical device; one matching device is enough to keep the dialog from
        /// showing.
        /// </summary>
        private readonly Predicate<IDeviceModel> deviceModelTypeFilter;

        private readonly INoDeviceAssignedDialogViewModel noDeviceAssignedDialogViewModel;

        /// <summary>
        /// The all-devices collection currently listened to, or null while the view is not shown.
        /// It is kept so the listener is removed from the same instance it was added to.
        /// </summary>
        private IObservableCollection<IDeviceModel> observedCollection;

        public MustHaveDevicesViewModelIncarnatorDecorator(IViewModelIncarnator<T> incarnator,
                                                           IAllDevicesCollectionProvider allDevicesCollectionProvider,
                                                           Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator,
                                                           IWeakCollectionChangeEventManagerProvider weakCollectionChangeManagerProvider,
                                                           IDialogService dialogService,
                                                           Predicate<IDeviceModel> deviceModelTypeFilter,
                                                           NoDeviceAssignedDialogMetaData noDeviceAssignedDialogMetaData)
        {
            // Created here once, so every showing of the dialog reuses the same view model
            // instance.
            noDeviceAssignedDialogViewModel = noDeviceAssignedDialogViewModelCreator(noDeviceAssignedDialogMetaData);

            this.dialogService = dialogService;
            this.deviceModelTypeFilter = deviceModelTypeFilter;
            this.weakCollectionChangeManagerProvider = weakCollectionChangeManagerProvider;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.incarnator = incarnator;
        }


        public T ViewModel
        {
            get
            {
                return incarnator.ViewModel;
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            incarnator.OnNavigatedTo(navigationContext);


            // Subscribing before the first check means any device removal from this point on also
            // triggers the check.
            WhenCallerViewIsOpenCheckIfDialogShouldBeShown();

            ShowDialogIfNecessary();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            var returnValue = incarnator.IsNavigationTarget(navigationContext);
            return returnValue;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            DiscardDeviceObservingIfCallerViewIsClosed();

            incarnator.OnNavigatedFrom(navigationContext);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var lifetimeEventArgs = e as NotifyCollectionChangedEventArgs;

            // Only Remove actions trigger a check; adds, replaces, moves and resets do not, and
            // events that are not collection changes are ignored.
            if (lifetimeEventArgs != null && lifetimeEventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                ShowDialogIfNecessary();
            }

            // Returns true for every event, including the ones it ignores.
            return true;
        }

        private void DiscardDeviceObservingIfCallerViewIsClosed()
        {
            if(observedCollection != null) { weakCollectionChangeManagerProvider.RemoveListener(observedCollection, this);}

            // Cleared even when there was no listener, so a later navigation to starts from a
            // known empty state.
            observedCollection = null;
        }


        private void ShowDialogIfNecessary()
        {
            // The check filters GetAllPhysicalDevices, while the subscription watches
            // GetAllDevices. When nothing matches, the dialog call is not awaited here, so this
            // method returns at once.
            if(!allDevicesCollectionProvider.GetAllPhysicalDevices().Any(dm => deviceModelTypeFilter(dm)))
            {
                dialogService.ShowDialogAsync(noDeviceAssignedDialogViewModel);
            }
        }


        private void WhenCallerViewIsOpenCheckIfDialogShouldBeShown()
        {
            // Guards against a second navigation to without a navigation from in between, which
            // would otherwise leave the earlier listener registered.
            if(observedCollection != null)
            {
                DiscardDeviceObservingIfCallerViewIsClosed();
            }

            observedCollection = allDevicesCollectionProvider.GetAllDevices();

            weakCollectionChangeManagerProvider.AddListener(observedCollection, this);
        }




    }
}
