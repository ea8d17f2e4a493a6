/*
 * Builds and shows password dialogs for the one device whose id is fixed at construction.
 * CheckAuthorizationAsync picks a dialog configuration and awaits the command the dialog returns.
 * ChangePassword first makes sure the device password store has an entry for the device, then
 * shows the change-password dialog. Both create their view model through the injected factory
 * delegate and show it through the dialog service.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Security;

using System;
using System.Threading.Tasks;

using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Security
{
    public class DevicePasswordDialogFactory : IDevicePasswordDialogFactory
    {
        private readonly Func<string, PasswordDialogConfiguration, IPasswordEnterDialogViewModel> createDialogViewModel;
        private readonly string deviceId;
        private readonly IDialogService dialogService;
        private readonly IProjectPasswordService projectPasswordService;
        private readonly IDevicePasswordService devicePasswordService;

        public DevicePasswordDialogFactory(string deviceId,
                                           Func<string,
                                               PasswordDialogConfiguration,
                                               IPasswordEnterDialogViewModel> createDialogViewModel,
                                           IDialogService dialogService,
                                           IProjectPasswordService projectPasswordService,
                                           IDevicePasswordService devicePasswordService)
        {
            this.deviceId = deviceId;
            this.createDialogViewModel = createDialogViewModel;
            this.dialogService = dialogService;
            this.projectPasswordService = projectPasswordService;
            this.devicePasswordService = devicePasswordService;
        }

        public async Task<MessageDialogCommand> CheckAuthorizationAsync(bool checkFactoryPassword)
        {
            // The factory-password check is dropped when the current project uses its project
            // password as the device password. For example, a true argument with
            // ShouldReplaceDevicePassword true ends up choosing NoFactorySetting.
            checkFactoryPassword = checkFactoryPassword && !projectPasswordService.ShouldReplaceDevicePassword();

            var viewModel =
                this.createDialogViewModel(this.deviceId,
                                           checkFactoryPassword
                                               ? PasswordDialogConfiguration.FactorySetting
                                               : PasswordDialogConfiguration.NoFactorySetting);
            // The dialog's command is passed straight back to the caller; ConfigureAwait(false)
            // means the continuation need not resume on the caller's context.
            return await this.dialogService.ShowDialogWithViewModelAsync(viewModel).ConfigureAwait(false);
        }

        public Task ChangePassword()
        {
            // When the device has no stored password, the cached project password is stored for
            // it, so later lookups for this device find one. If no project password is cached,
            // nothing is seeded.
            if (!devicePasswordService.Contains(deviceId))
            {
                var storedPassword = projectPasswordService.GetCachedPassword();
                if (storedPassword != null)
                {
                    devicePasswordService.UpdatePassword(deviceId, storedPassword);
                }
            }

            var viewModel = this.createDialogViewModel?.Invoke(deviceId, PasswordDialogConfiguration.ChangePassword);
            // Returns the dialog task without awaiting it, leaving the awaiting to the caller.
            return this.dialogService.ShowDialogWithViewModelAsync(viewModel);
        }
    }
}
