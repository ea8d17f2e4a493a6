using System;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.ViewModel
{
    /// <summary>
    /// The warning shown before the stored remote access configuration is deleted.
    /// </summary>
    internal partial class SecureDeviceAccessControlViewModel
    {
        /// <summary>
        /// Delete removes the stored configuration; Cancel leaves it. Null when no dialog can be created.
        /// </summary>
        private IDialogBase CreateWarningDialog(Func<IDialogBase> messageDialogCreator)
        {
            var dialog = messageDialogCreator?.Invoke();
            if (dialog == null)
            {
                return null;
            }

            dialog.Title = Resources.Resources.DeleteConfigurationHeader;
            dialog.Content = Resources.Resources.DeleteConfigurationWarning;
            dialog.AutomationId = "deleteSdaConfiguration";
            dialog.AddCommand(_ => persistenceService.DeleteConfiguration(), Resources.Resources.DeleteConfiguration, false, "deleteSdaConfigurationConfirm");
            dialog.AddCommand(_ => { }, Resources.Resources.Cancel, true, "deleteSdaConfigurationCancel");
            return dialog;
        }
    }
}
