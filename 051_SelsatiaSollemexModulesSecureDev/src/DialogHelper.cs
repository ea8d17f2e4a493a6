/*
 * Opens and closes the SDA configuration window. ShowConfigurationDialog builds a
 * ConfigureSdaDialogView through the generic factory and passes it to the view controller as a
 * dialog. The window is kept in a field so that CloseConfigurationDialog can close it later. Both
 * steps go through Dispatch.Action at normal dispatcher priority.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wizard;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    public class DialogHelper : IDialogHelper
    {
        private readonly IGenericFactory genericFactory;
        private readonly IViewController viewController;
        /// <summary>
        /// Holds the last window that ShowConfigurationDialog created. It stays null until the
        /// first show, so until then CloseConfigurationDialog does nothing.
        /// </summary>
        private Window configurationDialog;

        public DialogHelper(IGenericFactory genericFactory, IViewController viewController)
        {
            this.genericFactory = genericFactory;
            this.viewController = viewController;
        }

        public void ShowConfigurationDialog()
        {
            Dispatch.Action(() =>
            {
                configurationDialog = genericFactory.Create<ConfigureSdaDialogView>();
                viewController.ShowDialog(configurationDialog);
            }, DispatcherPriority.Normal, false);
        }

        public void CloseConfigurationDialog()
        {
            if (configurationDialog != null)
            {
                Dispatch.Action(() =>
                {
                    configurationDialog.Close();
                }, DispatcherPriority.Normal, true);
            }
        }
    }
}
