namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

    /// <summary>
    /// The project tile that opens the license manager; also an entry of the quick navigation.
    /// </summary>
    public interface ILicenseTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}
