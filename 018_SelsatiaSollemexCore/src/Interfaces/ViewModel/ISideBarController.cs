/*
 * Declares a single parameterless call for showing the side bar.
 */
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    public interface ISideBarController
    {
        void ShowSideBar();
    }
}
