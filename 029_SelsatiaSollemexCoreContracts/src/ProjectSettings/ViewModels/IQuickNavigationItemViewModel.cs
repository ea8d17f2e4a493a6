/*
 * Quick-navigation entry keyed by ItemKey, with a NavigationlessItem flag.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels
{
    public interface IQuickNavigationItemViewModel
    {
        string ItemKey { get; }

        bool NavigationlessItem { get; }
    }
}
