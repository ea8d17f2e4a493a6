/*
 * Declares calls to show a device sidebar, a sidebar hint or a multiple selection, each taking a
 * region name that defaults to null.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices.Interfaces
{
  public interface IViewController
  {
    void ShowDeviceSideBar(object getDetailsView, string regionName = null);
    void ShowDeviceSideBarHint(string regionName = null);
    void ShowMultipleSelection(string regionName = null);
  }
}
