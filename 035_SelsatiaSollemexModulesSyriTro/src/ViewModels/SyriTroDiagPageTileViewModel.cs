/*
 * Acts as a quick-navigation tile whose command opens the diagnostic URI of the first paired
 * SyriTro device. It pairs this with dialogs that tell apart a project that has an unpaired
 * SyriTro device from one that has none. Device lookups query the devices collection provider each
 * time the command runs, so results are never cached. Exceptions raised while resolving or opening
 * the URI are caught and logged here, and none of them reach the command caller.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using log4net;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    /// <summary>
    /// Quick-navigation tile that opens the diagnostic page of the first paired SyriTro device in
    /// the default browser.
    /// </summary>
    public class SyriTroDiagPageTileViewModel : ISyriTroDiagPageTileViewModel
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IDeviceResolver deviceResolver;
        private readonly IShowDiagnosticPageViewModel showDiagnosticPageViewModel;
        private readonly IDeviceTypeProvider deviceTypeProvider;
        private readonly IProcess process;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SyriTroDiagPageTileViewModel));

        public SyriTroDiagPageTileViewModel
        (
            ICurrentProjectProvider currentProjectProvider,
            IDevicesCollectionProvider devicesCollectionProvider,
            IDeviceResolver deviceResolver,
            IShowDiagnosticPageViewModel showDiagnosticPageViewModel,
            IDeviceTypeProvider deviceTypeProvider,
            IProcess process
        )
        {
            this.currentProjectProvider = currentProjectProvider;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.deviceResolver = deviceResolver;
            this.showDiagnosticPageViewModel = showDiagnosticPageViewModel;
            this.deviceTypeProvider = deviceTypeProvider;
            this.process = process;

            OpenCommand = new RelayCommand(TryOpenDiagnosticPage, false);
        }

        /// <summary>
        /// This is a fixed key string used to identify the tile.
        /// </summary>
        public string ItemKey
        {
            get { return "QuickNavigationSyriTroDiagPage"; }
        }
        public bool NavigationlessItem
        {
            get { return true; }
        }

        public string MenuOpenString
        {
            get { return Resources.Resources.MenuOpenString; }
        }

        public string Loading
        {
            get { return Resources.Resources.Loading; }
        }

        public bool IsEnabled
        {
            // The tile is enabled only when an open project exists and has its SyriTro flag set.
            // A null provider or null project disables it.
            get { return currentProjectProvider?.GetCurrentOpenedProject()?.SyriTro ?? false; }
        }

        public ICommand OpenCommand { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsFinished => true;

        public string TileName => Resources.Resources.SyriTroDiagPageTileName;

        public string TileDescription => string.Empty;

        /// <summary>
        /// The sort position comes from the tile definitions under the "SyriTroDiagPage" key.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("SyriTroDiagPage", string.Empty);

        public string IconResourceKey => "SelsatiaIconAlarmTechnical";

        /// <summary>
        /// Counts every physical device in the project, paired or not.
        /// </summary>
        private bool IsSyriTroDeviceInProject => devicesCollectionProvider.
            GetAllPhysicalDevices().Any(device => deviceTypeProvider.IsSyriTro(device.Type));

        private bool IsSyriTroDevicePaired => devicesCollectionProvider.GetAllPairedDevices().
            Any(device => deviceTypeProvider.IsSyriTro(device.Type));

        /// <summary>
        /// Yields null when no paired SyriTro device exists; TryOpenDiagnosticPage only reaches the
        /// lookup after confirming one is paired.
        /// </summary>
        private string GetDeviceIdFromSyriTroDevice => devicesCollectionProvider.GetAllPairedDevices().
            FirstOrDefault(device => deviceTypeProvider.IsSyriTro(device.Type))?.DeviceId;

        private void TryOpenDiagnosticPage(object obj)
        {
            // A paired device takes precedence, and the dialogs are shown only when none is
            // paired.
            if (IsSyriTroDevicePaired)
            {
                OpenDiagnosticPage();
                return;
            }

            if (IsSyriTroDeviceInProject)
            {
                // A null dialog view model means nothing is shown in either branch.
                showDiagnosticPageViewModel?.ShowDialog(Resources.Resources.UnknownSyriTroDevice,
                    Resources.Resources.NoPairedSyriTroDeviceInProject);
            }
            else
            {
                showDiagnosticPageViewModel?.ShowDialog(Resources.Resources.NoSyriTroDevice,
                    Resources.Resources.NoSyriTroDeviceInProject);
            }
        }

        private void OpenDiagnosticPage()
        {
            try
            {
                var deviceConnectionInfo = deviceResolver.GetDeviceConnectionInfo(GetDeviceIdFromSyriTroDevice);
                // A null or empty URI is logged and nothing is started.
                if (!String.IsNullOrEmpty(deviceConnectionInfo.DiagnosticUri))
                {
                    // The URI is handed to the injected process abstraction for launching.
                    process.Start(deviceConnectionInfo.DiagnosticUri);
                }
                else
                {
                    Log.ErrorFormat($"The device does not provide a presentation url to show the debug page. See {deviceConnectionInfo}");
                }
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // Only this specific error code is logged; a Win32Exception with any other code is
                // swallowed silently.
                if (ex.ErrorCode == -2147467259)
                {
                    Log.ErrorFormat($"No default browser has been found");
                }
            }
            catch (Exception e)
            {
                Log.ErrorFormat($"Error navigating to x_tp diag page occured. Exception: {e.InnerException}");
            }
        }
    }
}
