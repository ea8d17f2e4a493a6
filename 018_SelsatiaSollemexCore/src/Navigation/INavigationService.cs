/*
 * Declares two navigation actions: going to the project start page and going back.
 */
namespace Selsatia.Sollemex.Core.Navigation
{
    public interface INavigationService
    {
        void NavigateToProjectStartPage();
        void NavigateBack();
    }
}
