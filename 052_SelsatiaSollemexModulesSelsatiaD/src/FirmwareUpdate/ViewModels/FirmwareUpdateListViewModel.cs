/*
 * Drives the firmware update list: the constructor starts a release refresh, wraps the service's
 * items into view models, wires the commands and the message event, and preselects newer catalog
 * firmware. Starting an update takes the items that can update through three gates in order:
 * per-type hint dialogs, an SDA confirmation when needed, and then the updates themselves. The
 * updates run in parallel while a sleep preventer is held. The hint dialogs and StartUpdate talk
 * through the shared commandFromDialogCalled flag. Only ContinueUpdating sets it back to true
 * after a hint has cleared it. Closing the view resets every item's status before asking the
 * controller to close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.ViewModels
{
    public class FirmwareUpdateListViewModel : NotifyBindableBase, IFirmwareUpdateListViewModel
    {
        private readonly IViewController viewController;
        private readonly IDialogService dialogService;
        private readonly Func<IConnectDeviceDirectlyViewModel> connectDeviceDirectlyViewModelCreator;
        private readonly Func<ISleepPreventer> sleepPreventerCreator;
        private readonly IFirmwareUpdatePackageCollection firmwareUpdatePackageCollection;
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly ILocalizationService localizationService;
        private readonly IPackageDeviceInteractionHintService packageDeviceInteractionHintService;
        /// <summary>
        /// Cleared before each hint dialog and set again only by ContinueUpdating; after the hints,
        /// StartUpdate reads it to decide whether to go on.
        /// </summary>
        private bool commandFromDialogCalled;

        public FirmwareUpdateListViewModel(
            IViewController viewController,
            IFirmwareUpdateService updateService,
            IFirmwareUpdatePackageCollection firmwareUpdatePackageCollection,
            IEventAggregator eventAggregator,
            IDialogService dialogService,
            Func<IConnectDeviceDirectlyViewModel> connectDeviceDirectlyViewModelCreator,
            IOnlineReleaseFileProvider onlineReleaseFileProvider,
            IViewModelCollectionFactory<IFirmwareUpdateItemModel, IFirmwareUpdateItemViewModel> viewModelCollectionFactory,
            Func<ISleepPreventer> sleepPreventerCreator,
            InteractionRequest<Confirmation> interactionRequest,
            Func<IDialogBase> messageDialogCreator,
            ILocalizationService localizationService,
            IPackageDeviceInteractionHintService packageDeviceInteractionHintService)
        {
            // The returned task is not awaited, so construction does not wait for the refresh to
            // finish.
            onlineReleaseFileProvider.UpdateAsync();
            this.connectDeviceDirectlyViewModelCreator = connectDeviceDirectlyViewModelCreator;
            this.sleepPreventerCreator = sleepPreventerCreator;
            this.dialogService = dialogService;
            this.viewController = viewController;
            // Must be assigned before SetHighestAvailableTargetFirmware and the command predicates
            // run, since both enumerate UpdateItems.
            UpdateItems = viewModelCollectionFactory.Create(updateService.Items);
            this.firmwareUpdatePackageCollection = firmwareUpdatePackageCollection;
            RunFirmwareUpdateViaSdaConfirmationRequest = interactionRequest;
            this.messageDialogCreator = messageDialogCreator;
            this.localizationService = localizationService;
            this.packageDeviceInteractionHintService = packageDeviceInteractionHintService;

            StartUpdateCommand = new RelayCommand(param => StartUpdate(), param => CanStartUpdate(), false);
            CloseViewCommand = new RelayCommand(param => CloseView(), false);
            OpenConnectDeviceDirectlyWindowCommand = new RelayCommand(_ => HandleConnectDeviceDirectly(), false);
            // Messages published on this event reach NotifyPopupMessage, which updates the info
            // properties and raises Notification.
            eventAggregator.GetEvent<FirmwareUpdateMessageEvent>().Subscribe(NotifyPopupMessage);

            // Fills in only items that have no catalog selection yet; see the method for the
            // version rule.
            SetHighestAvailableTargetFirmware();
            commandFromDialogCalled = true;
        }

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public InteractionRequest<Confirmation> RunFirmwareUpdateViaSdaConfirmationRequest { get; }

        public string HelpChapter => "main/General/DeviceUpdate.htm#DeviceUpdateMain";

        public ICommand CloseViewCommand { get; }
        public ICommand OpenConnectDeviceDirectlyWindowCommand { get; }
        public IFirmwareUpdateItemViewModel SelectedItem { get => Get<IFirmwareUpdateItemViewModel>(); set => Set(value); }
        public IDevicePackageCollectionQuery<IPackageInformation> UpdateableDevicePackages => firmwareUpdatePackageCollection;

        public IViewModelCollection<IFirmwareUpdateItemViewModel> UpdateItems { get => Get<IViewModelCollection<IFirmwareUpdateItemViewModel>>(); internal set => Set(value); }

        public ICommand StartUpdateCommand { get; }

        public string InfoMessage
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public InfoMessageEventLevel ErrorsAvailability
        {
            get { return Get<InfoMessageEventLevel>(); }
            set { Set(value); }
        }
        /// <summary>
        /// Unlike the properties around it, this one does not go through Get/Set.
        /// </summary>
        public Visibility MessageVisibility { get; set; }

        /// <summary>
        /// Throws when no item can update; when called through StartUpdateCommand, CanStartUpdate
        /// applies the same CanUpdate test beforehand.
        /// </summary>
        public async Task StartUpdate()
        {
            var firmwareUpdateItemViewModels = UpdateItems.Where(i => i.CanUpdate).ToList();
            if (!firmwareUpdateItemViewModels.Any())
            {
                throw new Exception("No items marked for download");
            }

            // Reset first so that a run showing no hint dialog at all proceeds to the SDA check.
            commandFromDialogCalled = true;
            await ValidateFirmwareUpdateHints(firmwareUpdateItemViewModels);

            // The flag stays true unless a hint dialog was closed without ContinueUpdating.
            if (commandFromDialogCalled)
            {
                if (CheckForSdaConnectedDevicesAndGetUserResponse(firmwareUpdateItemViewModels))
                {
                    await StartUpdateAsyncInternal(firmwareUpdateItemViewModels);
                }
            }
        }
        public void HandleConnectDeviceDirectly()
        {
            // The continuation runs only if the dialog task neither faults nor is cancelled. The
            // returned string is compared with each item's IP address text, and if several match,
            // the last one stays selected.
            dialogService.ShowDialogAsync(connectDeviceDirectlyViewModelCreator()).ContinueWith(showDialog =>
            {
                foreach (var item in UpdateItems)
                {
                    if (item.Model.IpAddress.ToString() == showDialog.Result)
                    {
                        SelectedItem = item;
                    }
                }
            }, TaskContinuationOptions.NotOnFaulted |
               TaskContinuationOptions.NotOnCanceled |
               TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Sorting by FirmwareVersion descending and then keeping the first item per Type checks
        /// one target package per device type. Example: type A items at 1.0 and 2.0 plus one type B
        /// item yield two packages: the 2.0 item's and B's. The loop returns at the first dialog
        /// not continued, so later hints are skipped.
        /// </summary>
        private async Task ValidateFirmwareUpdateHints(IEnumerable<IFirmwareUpdateItemViewModel> firmwareUpdateItemViewModels)
        {
            foreach (var packageId in firmwareUpdateItemViewModels.OrderByDescending(firmware => firmware.Model.FirmwareVersion)
                .DistinctBy(firmware => firmware.Model.Type)
                .Select(firmware => firmware.Model.TargetPackage.PackageId).ToArray())
            {
                var hintMessage = packageDeviceInteractionHintService.GetHint(packageId, DeviceHintEnum.FirmwareUpdateAdvice);

                if (hintMessage != null)
                {
                    // The hint dialog is awaited; only ContinueUpdating sets the flag back to true.
                    commandFromDialogCalled = false;
                    // The dialog is awaited, so the flag is read only after the user has chosen a
                    // command.
                    await ShowUpdateAdvices(hintMessage).ShowDialogAsync();
                    if (!commandFromDialogCalled)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a dialog with the hint's title and text and two commands. Start runs
        /// ContinueUpdating; Cancel only closes the dialog, which leaves the flag false. Returns
        /// null when no dialog creator was supplied.
        /// </summary>
        private IDialogBase ShowUpdateAdvices(IPackageDeviceInteractionHint deviceInteractionHint)
        {
            IDialogBase messageDialog = null;
            if (messageDialogCreator is not null)
            {
                messageDialog = messageDialogCreator();
                messageDialog.Title = deviceInteractionHint.Title;
                messageDialog.Content = deviceInteractionHint.Value;

                // Both lambdas capture messageDialog, so each command closes the dialog it belongs
                // to.
                messageDialog.Commands.Add(new MessageDialogCommand(dialogCommand => ContinueUpdating(messageDialog, dialogCommand),
                    Resources.Resources.StartFirmwareUpdate));

                messageDialog.Commands.Add(new MessageDialogCommand(dialogCommand => messageDialog.Close(dialogCommand),
                    Resources.Resources.Cancel));
            }

            return messageDialog;
        }

        private void ContinueUpdating(IDialogBase messageDialog, MessageDialogCommand dialogCommand)
        {
            messageDialog.Close(dialogCommand);
            // This is the only place that sets the flag back to true after a hint dialog cleared
            // it.
            commandFromDialogCalled = true;
        }

        /// <summary>
        /// Method to check for SDA-Connected Devices
        /// </summary>
        /// <param name="firmwareUpdateItemViewModels"> List of Devices with FW or Ext FW Updates </param>
        /// <returns>bool value determinig if we should Proceed with the normal Firmware-Update or Abort</returns>
        private bool CheckForSdaConnectedDevicesAndGetUserResponse(IList<IFirmwareUpdateItemViewModel> firmwareUpdateItemViewModels)
        {
            // The question is asked only if at least one selected item is connected to an SDA;
            // otherwise the update proceeds without a prompt.
            if (firmwareUpdateItemViewModels.Any(i => i.Model.DiscoveredDeviceModel.ConnectedToSda))
            {
                var dialogConfirmation = new DialogConfirmation
                {
                    Title = Resources.Resources.FirmwareUpdateViaSdaDialogHeader,
                    Content = Resources.Resources.FirmwareUpdateViaSdaInfoContent,
                    ConfirmButtonText = Resources.Resources.FirmwareUpdateViaSdaConfirmationText,
                    DeclineButtonText = Resources.Resources.FirmwareUpdateViaSdaDeclineText,
                };
                var confirmationResult = false;
                // The result is read right after Raise returns. It is true only if the callback
                // has set Confirmed by then; otherwise false is returned and no update starts.
                RunFirmwareUpdateViaSdaConfirmationRequest.Raise(dialogConfirmation, cb => confirmationResult = cb.Confirmed);

                return confirmationResult;
            }

            return true;
        }

        /// <summary>
        /// The using block holds the sleep preventer until every started update has completed, so
        /// it covers the whole parallel run.
        /// </summary>
        private async Task StartUpdateAsyncInternal(IEnumerable<IFirmwareUpdateItemViewModel> firmwareUpdateItemViewModels)
        {
            using (var sleepPreventer = sleepPreventerCreator())
            {
                // The query is lazy, and items whose model is not IsUpdateable are dropped even
                // though CanUpdate held. ToArray below starts all UpdateAsync calls at once.
                var runningUpdates = from vm in firmwareUpdateItemViewModels
                                     where vm.Model.IsUpdateable
                                     select vm.UpdateAsync();

                // Once all tasks finish, the command's can-execute state is raised again, since
                // CanUpdate may have changed for the updated items.
                await Task.Factory.ContinueWhenAll(runningUpdates.ToArray(), ts => StartUpdateCommand.RaiseCanExecuteChanged());
            }
        }

        private void SetHighestAvailableTargetFirmware()
        {
            // Items that already have a catalog selection are left untouched.
            var withoutSelectedCatalogItem = from item in UpdateItems
                                             where item.SelectedCatalogItem == null
                                             select item;

            foreach (var updateCategoryItemViewModel in withoutSelectedCatalogItem)
            {
                var highestMatchingVersion = firmwareUpdatePackageCollection.GetLatestMatchingVersion(updateCategoryItemViewModel.Model.Type,
                    updateCategoryItemViewModel.Model.FirmwareVersion);

                // A candidate is chosen only if it is strictly newer. For example, with 1.2
                // installed and 1.4 as the latest match, 1.4 is selected; if 1.2 is the latest
                // match, the selection stays null.
                if (highestMatchingVersion != null && updateCategoryItemViewModel.Model.FirmwareVersion < highestMatchingVersion.FirmwareVersion)
                {
                    updateCategoryItemViewModel.SelectedCatalogItem = highestMatchingVersion;
                }
            }
        }

        /// <summary>
        /// Uses the same CanUpdate test that StartUpdate uses to pick its items.
        /// </summary>
        bool CanStartUpdate()
        {
            return UpdateItems.Any(i => i.CanUpdate);
        }

        void CloseView()
        {
            // Replaces each item's Status with a new FirmwareUpdateStatus, clearing whatever state
            // the last update left, before the controller closes the view.
            ResetErrorStateOnItems();
            viewController.CloseFirmwareUpdate();
        }

        private void ResetErrorStateOnItems()
        {
            foreach (var item in UpdateItems)
            {
                item.Model.Status = new FirmwareUpdateStatus();
            }
        }

        /// <summary>
        /// Copies the event's message and level into the bound properties, then asks listeners to
        /// close the popup via Dispatch.Action.
        /// </summary>
        private void NotifyPopupMessage(SetInfoMessageEventArgs args)
        {
            this.InfoMessage = args.InfoMessage;
            this.ErrorsAvailability = args.ErrorsAvailability;

            // Copying the delegate to a local means an unsubscribe between the null check and the
            // dispatched call cannot leave it null.
            var handler = this.Notification;
            if (handler != null)
            {
                Dispatch.Action(() => handler(this, new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.ClosePopup)));
            }
        }
    }
}
