/*
 * Abstract base for view models that show devices and their channel items of type T in a tree and
 * act on the current selection. OnNavigatedTo loads the device models from the repository service,
 * watches that collection for removals, and shows a no-device dialog whenever the collection is
 * empty. The SelectedItem setter moves the selection flags from the old item to the new one, then
 * raises SelectedDevice and refreshes the rename command. Remove, rename, data point selection and
 * ghost display all work from the current selection or from the active device. Navigating away
 * disposes the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.GdsChannels.Common.Model;
using Sollemex.GdsChannels.Common.Views;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IObservableServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IObservableServiceObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.GdsChannels.Common.ViewModels
{
    /// <summary>
    /// Base class for view models that manage the GDS channel items of devices.
    /// </summary>
    public abstract class ManagementViewModelBase<T> :
        ViewModelBase, 
        INavigationAware 
        where T : class, IObservableServiceObject, IGdsChannelModelBase
    {
        /// <summary>
        /// Shared by every closed generic type; used only by Remove to record each deletion.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (ManagementViewModelBase<T>));

        /// <summary>
        /// Only this dependency is null-checked; the other three are stored as given and only used
        /// when a dialog, command or navigation needs them.
        /// </summary>
        private readonly IGdsChannelRepositoryService gdsChannelRepositoryService;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Called each time the no-device dialog is shown, so every showing gets a new dialog view
        /// model.
        /// </summary>
        private readonly Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator;
        private readonly INavigationRequestCreator navigationRequestCreator;

        /// <summary>
        /// Assigned only in OnNavigatedTo; until then it is null, so SelectedDevice, ActiveDevice
        /// and the dialog check depend on navigation having happened first.
        /// </summary>
        private ModelCollection<IDeviceModel> deviceModels;

        private ITreeViewItem selectedItem;

        protected ManagementViewModelBase(
            IGdsChannelRepositoryService gdsChannelRepositoryService,
            IDialogService dialogService,
            Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator,
            INavigationRequestCreator navigationRequestCreator)
        {
            if (gdsChannelRepositoryService == null)
                throw new ArgumentNullException("gdsChannelRepositoryService");

            this.gdsChannelRepositoryService = gdsChannelRepositoryService;
            this.dialogService = dialogService;
            this.noDeviceAssignedDialogViewModelCreator = noDeviceAssignedDialogViewModelCreator;
            this.navigationRequestCreator = navigationRequestCreator;

            UpdateGhostCommand = new DelegateCommand<string>(UpdateGhost);
            DataPointSelectedCommand = new DelegateCommand<object>(ExecuteDataPointSelected);
            // Rename can run only while a channel item of type T is selected; the SelectedItem
            // setter calls UpdateCommands so the button state follows the selection.
            RenameCommand = new RelayCommand(_ => Rename(), _ => this.SelectedItem as GdsChannelViewModelBase<T> != null, false);
        }

        #region Implementation of INavigationAware

        /// <summary>
        /// Called to determine if this instance can handle the provided navigation request.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns>
        /// True if this instance accepts the navigation request; otherwise false.
        /// </returns>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true for every request lets Prism reuse an existing instance of this view
            // model instead of creating a new one.
            return true;
        }

        /// <summary>
        /// Called when the implementer is being navigated away from.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.Dispose();
        }

        /// <summary>
        /// Called when the implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The list is fetched again and a new change handler is registered on every navigation
            // to this view.
            this.deviceModels = gdsChannelRepositoryService.RetrieveDeviceModels();

            // Because of this handler, removing the last device while the view is open brings up
            // the no-device dialog again.
            RegisterToken(deviceModels.AddCollectionChangeHandler(DeviceCollectionChanged));

            ShowDialogIfNecessary();
        }

        #endregion

        public System.Windows.Input.ICommand DataPointSelectedCommand { get; protected set; }

        /// <summary>
        /// Gets or sets the devices.
        /// </summary>
        public ICollectionView Devices { get; protected set; }

        /// <summary>
        /// Gets or sets the rename command.
        /// </summary>
        /// <value>The rename command.</value>
        public ICommand RenameCommand
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the selected device.
        /// </summary>
        public IDeviceModel SelectedDevice
        {
            get
            {
                // A device node yields its own model. Any other selection is matched by comparing
                // each model's Id.Id with SelectedItem.DeviceId. The result is null when nothing
                // is selected or no model matches.
                var timerDeviceViewModel = SelectedItem as DeviceViewModel;
                return timerDeviceViewModel != null
                    ? timerDeviceViewModel.DeviceModel
                    : deviceModels.FirstOrDefault(x => SelectedItem != null && ((IServiceObject)x).Id.Id == SelectedItem.DeviceId);
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public ITreeViewItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // The old item's focus and selection flags are cleared before the equality check.
                // Assigning the item that is already selected therefore leaves it with both flags
                // false.
                var currentSelectableItem = selectedItem as GdsChannelViewModelBase<T>;
                if (currentSelectableItem != null)
                {
                    currentSelectableItem.IsNameFocused = false;
                    currentSelectableItem.IsSelected = false;
                }

                if (Equals(value, selectedItem))
                    return;

                var selectableGdsChannelViewModel = value as GdsChannelViewModelBase<T>;
                if (selectableGdsChannelViewModel != null)
                {
                    // Bindings are refreshed before IsSelected is set, so anything reacting to the
                    // selection flag sees current values.
                    selectableGdsChannelViewModel.RefreshUiBindings();
                    selectableGdsChannelViewModel.IsSelected = true;
                }

                // Only channel items are cleared above, so a device node that was selected earlier
                // keeps its IsSelected flag when the selection moves elsewhere.
                var selectableDeviceViewModel = value as DeviceViewModel;
                if (selectableDeviceViewModel != null)
                    selectableDeviceViewModel.IsSelected = true;

                // SelectedDevice is derived from SelectedItem, so its change is raised here
                // together with the command refresh.
                if (SetProperty(ref selectedItem, value))
                {
                    RaisePropertyChanged(() => SelectedDevice);
                    UpdateCommands();
                }
            }
        }

        /// <summary>
        /// Gets or sets the update ghost command.
        /// </summary>
        /// <value>The update ghost command.</value>
        public ICommand UpdateGhostCommand
        {
            get;
            protected set;
        }

        protected IDeviceModel ActiveDevice
        {
            // Without a usable selection this falls back to the first physical device. For
            // example, with a non-physical device first and a physical one second and nothing
            // selected, the second device is returned, or null if none are physical.
            get { return SelectedDevice ?? DeviceModels.FirstOrDefault(d => d.IsPhysicalDevice); }
        }

        protected ModelCollection<IDeviceModel> DeviceModels
        {
            get { return deviceModels; }
        }

        protected IGdsChannelRepositoryService GdsChannelRepositoryService
        {
            get { return gdsChannelRepositoryService; }
        }

        /// <summary>
        /// Determines whether the selected item can be removed.
        /// </summary>
        public Boolean CanRemove()
        {
            // Device nodes and empty selections cannot be removed; only channel items of type T
            // qualify.
            var selectedTimer = this.SelectedItem as GdsChannelViewModelBase<T>;
            return selectedTimer != null;
        }

        /// <summary>
        /// Removes the selected channel item.
        /// </summary>
        public void Remove()
        {
            var selectedTimer = this.SelectedItem as GdsChannelViewModelBase<T>;
            if (selectedTimer == null)
                return;

            // The channel is found by matching its Id.Id with the item's AssociatedChannelId; if
            // none matches, channel stays null.
            var channel = selectedTimer.AllChannels.OfType<IChannelModel>()
                .FirstOrDefault(x => x.Id.Id == selectedTimer.AssociatedChannelId);
            
            if (channel != null)
            {
                // The channel is disabled and its configuration cleared before the delete call, so
                // the repository receives it already reset.
                channel.Enabled = false;
                channel.Configuration = null;
            }

            // A null channel is passed on as is when no associated channel was found.
            GdsChannelRepositoryService.DeleteElement(selectedTimer.Model, channel, selectedTimer.Name);
            
            Log.InfoFormat("GdsChannelItem deleted [{0}]", selectedTimer.Name);
        }

        /// <summary>
        /// Filters the devices that support channels.
        /// </summary>
        /// <param name="value">The value.</param>
        protected bool DeviceFilter(object value)
        {
            // Accepts only device view models with at least one channel; any other object,
            // including null, is rejected.
            var device = value as DeviceViewModel;
            return device != null && device.MaxNumberOfChannels > 0;
        }

        protected void ExecuteDataPointSelected(object value)
        {
            // Any value that is not an IList<object> is ignored. The call below casts SelectedItem
            // directly, so it requires a channel item of type T to be selected.
            var dataPointViewModels = value as IList<object>;
            if (dataPointViewModels == null)
                return;

            ((GdsChannelViewModelBase<T>)SelectedItem).ExecuteDataPointSelected(dataPointViewModels.OfType<IDataPointViewModel>().ToArray());
        }

        protected void UpdateCommands()
        {
            // Only the rename command depends on the selection, so it is the only one refreshed.
            RenameCommand.RaiseCanExecuteChanged();
        }

        protected void UpdateGhost(string action)
        {
            // Null or empty actions do nothing. Matching is case-insensitive, so "show" becomes
            // "SHOW", and any other word is ignored.
            if (String.IsNullOrEmpty(action))
                return;

            switch (action.ToUpperInvariant())
            {
                case "SHOW":
                    //set ghost-visibility of the active device to visible (all others to collapsed)
                    var selectedDevice = ActiveDevice;
                    // Devices must have been set by the derived class. The == on interface types
                    // compares references, so exactly the view model wrapping the ActiveDevice
                    // instance becomes visible.
                    foreach (var model in Devices.OfType<DeviceViewModel>())
                        model.GhostVisibility = (model.DeviceModel == selectedDevice
                                                     ? Visibility.Visible
                                                     : Visibility.Collapsed);
                    break;
                // Every device view model in Devices has its ghost collapsed, whichever device is
                // active.
                case "REMOVE":
                    //remove all entries
                    foreach (var model in Devices.OfType<DeviceViewModel>())
                        model.GhostVisibility = Visibility.Collapsed;
                    break;
            }
        }

        private void Rename()
        {
            var viewModelBase = SelectedItem as GdsChannelViewModelBase<T>;
            if (viewModelBase == null)
                return;

            // Setting false first makes the following true an actual change, even when the name
            // already had focus, so each Rename requests focus again.
            viewModelBase.IsNameFocused = false;
            viewModelBase.IsNameFocused = true;
        }

        private void ShowDialogIfNecessary()
        {
            // show dialog if no knx device was found
            if (!deviceModels.Any())
            {
                // The dialog metadata of Core.Contracts carries no navigation request: the dialog itself
                // leads to buildings and devices.
                var noDeviceAssignedDialogMetaData = new NoDeviceAssignedDialogMetaData();

                // The dialog is shown asynchronously and its result is not used here.
                dialogService.ShowDialogAsync(
                    noDeviceAssignedDialogViewModelCreator.Invoke(
                        noDeviceAssignedDialogMetaData));
            }
        }

        private void DeviceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals trigger the check; adds, replaces, moves, resets and null event
            // arguments are ignored.
            if (e != null && e.Action.Equals(NotifyCollectionChangedAction.Remove))
                ShowDialogIfNecessary();
        }
    }
}
