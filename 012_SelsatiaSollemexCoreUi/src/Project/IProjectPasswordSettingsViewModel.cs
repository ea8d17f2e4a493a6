/*
 * Password settings view model with only a read-only Title, declared directly rather than through
 * IProjectSettingsViewModelBase.
 */
namespace Selsatia.Sollemex.Core.Ui.Project
{
    public interface IProjectPasswordSettingsViewModel
    {
        string Title { get; }
    }
}
