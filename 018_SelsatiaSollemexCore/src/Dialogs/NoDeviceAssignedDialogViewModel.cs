/*
 * View model for the dialog shown when no device is assigned, offering two ways out. Both commands
 * step back in the navigation history when possible and then call Cancel. The
 * buildings-and-devices path also requests a navigation to KnxContainer in MiddleRegion.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Dialogs
{
    public class NoDeviceAssignedDialogViewModel : DialogViewModelBase<string>, INoDeviceAssignedDialogViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly INavigationHistory navigationHistory;

        public NoDeviceAssignedDialogViewModel(INavigationRequestPerformer navigationRequestPerformer, INavigationHistory navigationHistory)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationHistory = navigationHistory;

            GoToBuildingsAndDevicesCommand = new RelayCommand(_ => { GoToBuildingsAndDevices(); });
            GoBackCommand = new RelayCommand(_ => { GoToProjectMain(); });

            ViewName = "NoDeviceAssignedDialog";
        }

        public ICommand GoToBuildingsAndDevicesCommand { get; private set; }
        public ICommand GoBackCommand { get; private set; }

        /// <summary>
        /// The back step happens before the new navigation request, so KnxContainer is requested
        /// from the previous page rather than the current one.
        /// </summary>
        private void GoToBuildingsAndDevices()
        {
            if (navigationHistory.CanGoBack)
            {
                navigationHistory.GoBack();
            }
            navigationRequestPerformer.PerformNavigation("KnxContainer", "MiddleRegion", null, false);
            Cancel();
        }
        /// <summary>
        /// Bound to GoBackCommand; only undoes the last navigation, skipping it when the history is
        /// empty, and cancels the dialog.
        /// </summary>
        private void GoToProjectMain()
        {
            if (navigationHistory.CanGoBack)
            {
                navigationHistory.GoBack();
            }
            Cancel();
        }
    }
}
