using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    /// <summary>
    /// The quick navigation item that leads back to the previous overview.
    /// </summary>
    public interface IQuickNavigationBackViewModel : IQuickNavigationItemViewModel
    {
    }
}
