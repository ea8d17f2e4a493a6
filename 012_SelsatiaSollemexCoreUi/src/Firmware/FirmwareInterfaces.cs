/*
 * Contracts for the firmware update dialog. Each update item shows type, versions, catalog
 * choices, selection, error and progress. The window view model lists the items, raises events for
 * validation, backup, update start and the outcomes, and offers start and close commands with a
 * backup message and result details. A separate view model describes a device type and its current
 * version for project settings.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public interface IFirmwareAvailableUpdateItemViewModel
    {
        string Header { get; }

        string Suffix { get; }

        string MainType { get; }

        /// <summary>
        /// The device's version is a System.Version, while CurrentUsedVersions and the settings
        /// view model's CurrentVersion are plain strings.
        /// </summary>
        Version CurrentDeviceVersion { get; }

        string CurrentUsedVersions { get; }

        bool MarkedForUpdate { get; }

        bool ShowProgressBar { get; }

        bool UpdateAvailable { get; }

        bool SelectionEnabled { get; set; }

        bool HasError { get; }

        string ErrorMessage { get; set; }

        /// <summary>
        /// SelectedCatalogItem is settable, so the view can choose among AvailableCatalogItems.
        /// </summary>
        IFirmwareAvailableUpdateCatalogViewModel SelectedCatalogItem { get; set; }

        SelsatiaObservableCollection<IFirmwareAvailableUpdateCatalogViewModel> AvailableCatalogItems { get; }

        ICommand ShowReleaseNotesCommand { get; }

        IProgress Progress { get; }

        int ProgressValue { get; }
    }

    public interface IFirmwareAvailableUpdatesWindowViewModel
    {
        event EventHandler ValidationStarted;

        event EventHandler BackupStarted;

        event EventHandler BackupFailed;

        event EventHandler UpdateStarted;

        event EventHandler UpdateSuccessful;

        event EventHandler UpdateSuccessfulWithRestart;

        event EventHandler UpdateFailed;

        IObservableCollection<IFirmwareAvailableUpdateItemViewModel> AvailableUpdateItems { get; }

        ICommand StartUpdatesCommand { get; }

        ICommand CloseDialogCommand { get; }

        string BackupMessage { get; }

        IEnumerable<IFirmwareUpdateResultDetail> ResultDetails { get; }
    }

    public interface IFirmwareProjectSettingsDeviceViewModel
    {
        string TypeName { get; }

        string TypeSuffix { get; }

        string MainType { get; }

        string CurrentVersion { get; }
    }
}
