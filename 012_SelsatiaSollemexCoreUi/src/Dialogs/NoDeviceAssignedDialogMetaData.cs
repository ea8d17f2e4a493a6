/*
 * Carries the navigation request, title and message text for the dialog shown when no device is
 * assigned.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    public class NoDeviceAssignedDialogMetaData
    {
        public INavigationRequest NavigationRequest { get; set; }
        public string DialogTile { get; set; }
        public string MessageText { get; set; }
    }
}
