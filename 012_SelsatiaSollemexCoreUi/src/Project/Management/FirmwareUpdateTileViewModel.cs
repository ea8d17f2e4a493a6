/*
 * Workbench tile that opens the firmware update view. Its OpenViewCommand is created once in the
 * constructor and calls the injected view controller's ShowFirmwareUpdate with both arguments
 * null.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Project.Management
{
    public class FirmwareUpdateTileViewModel : WorkbenchItemViewModelBase, IFirmwareUpdateTileViewModel
    {
        private readonly IViewController viewController;

        public FirmwareUpdateTileViewModel(IViewController viewController)
        {
            this.viewController = viewController;
            this.OpenViewCommand = new RelayCommand(param => this.OpenFirmwareUpdateView(), false);
        }

        /// <summary>
        /// The fixed -2 is one below the new-project tile's -1, so the two non-project tiles get
        /// different PrimarySortMember values.
        /// </summary>
        public override int PrimarySortMember => -2;

        public string DisplayName => Resources.Resources.WorkbenchFirmwareUpdateTileText;

        public override ICommand OpenViewCommand { get; }

        private void OpenFirmwareUpdateView()
        {
            this.viewController.ShowFirmwareUpdate(null, null);
        }
    }
}
