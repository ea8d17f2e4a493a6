/*
 * Wraps another view-model incarnator and, while its view is navigated to, checks whether any
 * physical device passes a given filter, showing a "no device assigned" dialog when none does.
 * Navigation calls are passed through to the wrapped incarnator. Arriving attaches a weak
 * collection-change listener to the device collection and checks once; leaving detaches it. While
 * attached, each removal from the watched collection repeats the check, so the dialog can appear
 * while the view stays open. The observed collection field is the only mutable state and links the
 * attach and detach steps.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation
{
    public class MustHaveDevicesViewModelIncarnatorDecorator<T> : NotifyBindableBase, IWeakEventListener, IMustHaveDevicesViewModelIncarnatorDecorator<T>
        where T : class
    {
        private readonly IViewModelIncarnator<T> incarnator;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeManagerProvider;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Decides which devices count; GetMatchingDevice takes the first device for which it
        /// returns true.
        /// </summary>
        private readonly Predicate<IPhysicalDeviceModel> deviceModelTypeFilter;
        /// <summary>
        /// Built once in the constructor from the metadata and reused every time the dialog is
        /// shown.
        /// </summary>
        private readonly INoDeviceAssignedDialogViewModel noDeviceAssignedDialogViewModel;
        /// <summary>
        /// The device collection the listener is attached to, or null while the view is not
        /// navigated to; detaching uses this same reference.
        /// </summary>
        private IObservableCollection<IPhysicalDeviceModel> observedCollection;

        public MustHaveDevicesViewModelIncarnatorDecorator(
            IViewModelIncarnator<T> incarnator,
            IDevicesCollectionProvider allDevicesCollectionProvider,
            Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator,
            IWeakCollectionChangeEventManagerProvider weakCollectionChangeManagerProvider,
            IDialogService dialogService,
            Predicate<IPhysicalDeviceModel> deviceModelTypeFilter,
            NoDeviceAssignedDialogMetaData noDeviceAssignedDialogMetaData)
        {
            this.noDeviceAssignedDialogViewModel = noDeviceAssignedDialogViewModelCreator(noDeviceAssignedDialogMetaData);
            this.dialogService = dialogService;
            this.deviceModelTypeFilter = deviceModelTypeFilter;
            this.weakCollectionChangeManagerProvider = weakCollectionChangeManagerProvider;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.incarnator = incarnator;
        }

        public T ViewModel => incarnator.ViewModel;

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The wrapped incarnator handles arrival first; observing starts before the initial
            // check so that later removals are caught.
            incarnator.OnNavigatedTo(navigationContext);
            WhenCallerViewIsOpenCheckIfDialogShouldBeShown();
            ShowDialogIfNecessary();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return incarnator.IsNavigationTarget(navigationContext);
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Detaching comes before the inner incarnator handles leaving, so no removal event
            // re-checks for a view that is going away.
            DiscardDeviceObservingIfCallerViewIsClosed();

            incarnator.OnNavigatedFrom(navigationContext);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only a removal can leave the collection without a matching device, so additions and
            // other changes are ignored.
            if (e is NotifyCollectionChangedEventArgs args && args.Action == NotifyCollectionChangedAction.Remove)
            {
                ShowDialogIfNecessary();
            }

            // Returns true for every event it receives, including the ones it ignores.
            return true;
        }

        public IPhysicalDeviceModel GetMatchingDevice()
        {
            // Null when the collection is empty or no device passes the filter, which is what
            // triggers the dialog.
            return allDevicesCollectionProvider.GetAllPhysicalDevices().FirstOrDefault(dm => deviceModelTypeFilter(dm));
        }

        private void DiscardDeviceObservingIfCallerViewIsClosed()
        {
            if (observedCollection != null)
            {
                weakCollectionChangeManagerProvider.RemoveListener(observedCollection, this);
            }

            // Reset even when nothing was attached, so the next arrival starts with no listener
            // recorded.
            observedCollection = null;
        }

        private void ShowDialogIfNecessary()
        {
            if (GetMatchingDevice() == null)
            {
                dialogService.ShowDialogAsync(noDeviceAssignedDialogViewModel);
            }
        }

        private void WhenCallerViewIsOpenCheckIfDialogShouldBeShown()
        {
            // An arrival without a preceding leave detaches the old listener first, keeping at
            // most one listener per decorator.
            if (observedCollection != null)
            {
                DiscardDeviceObservingIfCallerViewIsClosed();
            }

            // Fetched anew on each arrival, so the listener follows whatever collection the
            // provider returns at that moment.
            observedCollection = allDevicesCollectionProvider.GetAllPhysicalDevices();
            weakCollectionChangeManagerProvider.AddListener(observedCollection, this);
        }
    }
}
