/*
 * Two parameterless navigation commands, both returning nothing.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Navigation
{
    public interface INavigationService
    {
        void NavigateToProjectStartPage();
        void NavigateBack();
    }
}
