/*
 * Mutable property bag holding a dialog's title, message and navigation options;
 * ShowBuildingViewButton starts out true.
 */
namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
    public class NoDeviceAssignedDialogMetaData
    {
        public string DialogTile { get; set; }
        public string MessageText { get; set; }
        public bool NoBackNavigation { get; set; }
        public bool ShowBuildingViewButton { get; set; } = true;
    }
}
