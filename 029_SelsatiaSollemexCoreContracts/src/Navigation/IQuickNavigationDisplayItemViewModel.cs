/*
 * Quick navigation entry adding grouping, sort order, display name, open command, visibility and
 * availability flags, and two icon resource keys.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

    public interface IQuickNavigationDisplayItemViewModel : IQuickNavigationItemViewModel
    {
        string Grouping { get; }

        int SortId { get; }

        string DisplayName { get; }

        ICommand OpenCommand { get; }

        bool IsVisible { get; }

        bool IsAvailable { get; }

        string Icon1ResourceKey { get; }

        /// <summary>
        /// ShowIcon2 controls whether Icon2ResourceKey is shown.
        /// </summary>
        bool ShowIcon2 { get; }

        string Icon2ResourceKey { get; }
    }
}
