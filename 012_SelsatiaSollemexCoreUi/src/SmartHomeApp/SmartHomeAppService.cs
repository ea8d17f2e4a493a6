/*
 * Starts the Smart Home app, or shows the installation dialog when it cannot. TryStartApp asks the
 * registry service for the executable path and starts a process with that path. A null path, or an
 * exception from either the lookup or the start, leads to the dialog instead. Exceptions are
 * logged and not rethrown, so callers never see a failure.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    using System;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    internal class SmartHomeAppService : ISmartHomeAppService
    {
        private readonly ISmartHomeAppRegistryService smartHomeAppRegistryService;
        private readonly IProcess process;
        private readonly ISmartHomeAppInstallationViewModel dialogViewModel;

        protected static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SmartHomeAppService));

        public SmartHomeAppService(
            ISmartHomeAppRegistryService smartHomeAppRegistryService,
            IProcess process,
            ISmartHomeAppInstallationViewModel dialogViewModel)
        {
            this.smartHomeAppRegistryService = smartHomeAppRegistryService;
            this.process = process;
            this.dialogViewModel = dialogViewModel;
        }

        public void TryStartApp()
        {
            try
            {
                var path = this.smartHomeAppRegistryService.GetSmartHomeAppPath();

                if (path != null)
                {
                    this.process.Start(path);
                }
                else
                {
                    // The null-conditional skips the dialog when no view model was injected, so
                    // the call then does nothing.
                    this.dialogViewModel?.ShowDialog();
                }
            }
            catch (Exception e)
            {
                // The dialog is shown before the error is logged. The exception is swallowed here.
                this.dialogViewModel?.ShowDialog();
                Log.Error("Exception occurred during start of the App.", e);
            }
        }
    }
}
