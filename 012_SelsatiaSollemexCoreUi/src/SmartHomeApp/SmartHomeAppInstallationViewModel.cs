/*
 * Backs the dialog shown when the Smart Home app cannot be started. It supplies localized title
 * and description texts and a close command. ShowDialog passes this view model to the dialog
 * service, and ViewName tells it which view to display.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;

    internal class SmartHomeAppInstallationViewModel : DialogViewModelBase<string>, ISmartHomeAppInstallationViewModel
    {
        private readonly IDialogService dialogService;

        public SmartHomeAppInstallationViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
            // Closing completes the dialog with a null string result, because the dialog returns
            // no value.
            this.CloseCommand = new RelayCommand(_ => this.Close(null), false);
            this.ViewName = "SmartHomeAppInstallationDialog";
        }

        public string Title
        {
            get { return Resources.SmartHomeAppNotInstalledDialogTitle; }
        }

        public string Description
        {
            get { return Resources.SmartHomeAppNotInstalledDialogDescription; }
        }

        public ICommand CloseCommand { get; }

        public void ShowDialog()
        {
            this.dialogService.ShowDialog(this, true);
        }
    }
}
