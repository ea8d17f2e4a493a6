/*
 * Shared base of the settings view models, requiring only a read-only Title.
 */
namespace Selsatia.Sollemex.Core.Ui.Project
{
    public interface IProjectSettingsViewModelBase
    {
        string Title { get; }
    }
}
