/*
 * Guards the alert settings view model with the base rule that a matching device must exist. After
 * each navigation it asks the view model to refresh its alert settings. All guard behavior, the
 * device filter and the dialog texts come from the base class and from the caller.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public class AlertSettingsViewModelIncarnator : MustHaveDevicesViewModelIncarnatorDecorator<IAlertSettingsViewModel>
    {
        #region C'tors

        /// <summary>
        /// Every argument, including the device filter predicate and the dialog metadata, is passed
        /// unchanged to the base decorator. Which devices count, and what the dialog says, is
        /// therefore decided by whoever creates this incarnator.
        /// </summary>
        public AlertSettingsViewModelIncarnator(IViewModelIncarnator<IAlertSettingsViewModel> incarnator, IDevicesCollectionProvider allDevicesCollectionProvider, Func<NoDeviceAssignedDialogMetaData, INoDeviceAssignedDialogViewModel> noDeviceAssignedDialogViewModelCreator, IWeakCollectionChangeEventManagerProvider weakCollectionChangeManagerProvider, IDialogService dialogService, Predicate<IPhysicalDeviceModel> deviceModelTypeFilter, NoDeviceAssignedDialogMetaData noDeviceAssignedDialogMetaData) : base(incarnator, allDevicesCollectionProvider, noDeviceAssignedDialogViewModelCreator, weakCollectionChangeManagerProvider, dialogService, deviceModelTypeFilter, noDeviceAssignedDialogMetaData)
        {
        }

        #endregion

        #region [Methods]

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // Runs only after the base navigation handling has finished. ViewModel is called
            // without a null check here.
            ViewModel.UpdateAlertSettingsView();
        }                

        #endregion
    }
}
