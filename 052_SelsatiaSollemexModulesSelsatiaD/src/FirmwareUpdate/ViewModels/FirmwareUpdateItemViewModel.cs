using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.ViewModels
{
    /// <summary>
    /// One device row of the firmware update list: the chosen target package is the model's
    /// target, the update runs through the firmware update service, and the device commands go to
    /// the device's pooled connection.
    /// </summary>
    public class FirmwareUpdateItemViewModel : NotifyBindableBase, IFirmwareUpdateItemViewModel
    {
        private readonly IFirmwareUpdateService firmwareUpdateService;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IProjectDeviceService projectDeviceService;
        private readonly IReleaseNoteService releaseNoteService;
        private readonly IProcess process;

        public FirmwareUpdateItemViewModel(
            IFirmwareUpdateItemModel model,
            IFirmwareUpdateService firmwareUpdateService,
            IFirmwareUpdatePackageCollection firmwareUpdatePackageCollection,
            Func<IPackageInformation, IFirmwareUpdateItemModel, IFirmwareUpdateCatalogViewModel> firmwareUpdateCatalogViewModelCreator,
            IStatefulConnectionPool connectionPool,
            IProjectDeviceService projectDeviceService,
            Func<string, IDevicePasswordDialogFactory> devicePasswordDialogFactoryCreator,
            IReleaseNoteService releaseNoteService,
            IProcess process)
        {
            Model = model;
            this.firmwareUpdateService = firmwareUpdateService;
            this.connectionPool = connectionPool;
            this.projectDeviceService = projectDeviceService;
            this.releaseNoteService = releaseNoteService;
            this.process = process;

            // Only the packages of the device's main type are offered.
            AvailableCatalogItems = new SelsatiaObservableCollection<IFirmwareUpdateCatalogViewModel>(
                firmwareUpdatePackageCollection.Select(package => firmwareUpdateCatalogViewModelCreator(package, model))
                    .Where(catalogItem => catalogItem.IsCompatible));

            SelectFirmwareCommand = new RelayCommand(param => SelectedCatalogItem = (param as IFirmwareUpdateCatalogViewModel)?.Model);
            ProjectDataResetCommand = new RelayCommand(_ => ProjectDataResetExecuteAsync(), false);
            ProjectImportCommand = new RelayCommand(_ => ImportProject(connection => connection.GetActiveProject(CancellationToken.None).Result.Result, true), false);
            ProjectUploadCommand = new RelayCommand(_ => ImportProject(connection => connection.GetBackupProject(CancellationToken.None).Result.Result, false), false);
            RebootCommand = new RelayCommand(_ => RebootExecuteAsync(), false);
            FactoryResetCommand = new RelayCommand(_ => FactoryResetExecuteAsync(), false);
            ConfigurationResetCommand = new RelayCommand(_ => ConfigurationResetExecuteAsync(), false);
            ChangePasswordCommand = new RelayCommand(_ => devicePasswordDialogFactoryCreator(Model.DeviceId).ChangePassword(), _ => IsPasswordDevice, false);
            OpenDetailsPopupCommand = new RelayCommand(_ => IsDetailsPopupOpen = !IsDetailsPopupOpen, false);
            ShowReleaseNotesCommand = new RelayCommand(_ => process.Start(releaseNoteService.GetPackageReleaseNoteUrl(SelectedCatalogItem)), _ => ReleaseNotesAvailable, false);

            // Status, progress and the update state live on the model; the row follows them.
            model.PropertyChanged += OnModelPropertyChanged;
        }

        public IIdObject Id => null;

        public IFirmwareUpdateItemModel Model { get; }

        public IPackageInformation SelectedCatalogItem
        {
            get => Model.TargetPackage;
            set
            {
                Model.TargetPackage = value;
                RaisePropertyChanged(nameof(SelectedCatalogItem));
                RaisePropertyChanged(nameof(CanUpdate));
                RaisePropertyChanged(nameof(ReleaseNotesAvailable));
            }
        }

        public bool IsMarkedForUpdate
        {
            get => Get<bool>();
            set
            {
                Set(value);
                RaisePropertyChanged(nameof(CanUpdate));
            }
        }

        public bool CanUpdate => IsMarkedForUpdate && Model.IsUpdateable;

        public string Status => Model.Status.ShortMessage;

        public string Details => Model.Status.Details;

        public string Hint => Model.Status.Hint;

        public int Progress => Model.Progress?.Value ?? 0;

        public bool IsDetailsPopupOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsPasswordDevice => connectionPool.GetConnection(Model.DeviceId)?.IsConnectedWithAuthorizationHeaders() ?? false;

        public bool ReleaseNotesAvailable => SelectedCatalogItem != null && releaseNoteService.HasReleaseNote(SelectedCatalogItem);

        public SelsatiaObservableCollection<IFirmwareUpdateCatalogViewModel> AvailableCatalogItems { get; }

        public ICommand SelectFirmwareCommand { get; }

        public ICommand ProjectDataResetCommand { get; }

        public ICommand ProjectImportCommand { get; }

        public ICommand ProjectUploadCommand { get; }

        public ICommand RebootCommand { get; }

        public ICommand FactoryResetCommand { get; }

        public ICommand ConfigurationResetCommand { get; }

        public ICommand OpenDetailsPopupCommand { get; }

        public ICommand ChangePasswordCommand { get; }

        public ICommand ShowReleaseNotesCommand { get; }

        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        public Task UpdateAsync()
        {
            return firmwareUpdateService.UpdateAsync(Model);
        }

        public Task ProjectDataResetExecuteAsync()
        {
            return connectionPool.GetConnection(Model.DeviceId).ClearProjectData();
        }

        public Task RebootExecuteAsync()
        {
            return connectionPool.GetConnection(Model.DeviceId).Reboot();
        }

        public Task FactoryResetExecuteAsync()
        {
            return connectionPool.GetConnection(Model.DeviceId).FactoryReset();
        }

        public Task ConfigurationResetExecuteAsync()
        {
            return connectionPool.GetConnection(Model.DeviceId).ConfigurationReset();
        }

        private Task ImportProject(Func<IStatefulDeviceConnection, IImportedProject> getProjectFromConnection, bool getActiveProject)
        {
            return projectDeviceService.ImportProject(getProjectFromConnection, Model, getActiveProject, Model.DeviceId);
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IFirmwareUpdateItemModel.Status):
                case nameof(IFirmwareUpdateItemModel.HasError):
                    RaisePropertyChanged(nameof(Status));
                    RaisePropertyChanged(nameof(Details));
                    RaisePropertyChanged(nameof(Hint));
                    break;
                case nameof(IFirmwareUpdateItemModel.Progress):
                    RaisePropertyChanged(nameof(Progress));
                    break;
                case nameof(IFirmwareUpdateItemModel.IsUpdateable):
                    RaisePropertyChanged(nameof(CanUpdate));
                    break;
            }
        }
    }
}
