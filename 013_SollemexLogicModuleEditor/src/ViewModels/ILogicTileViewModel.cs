namespace Sollemex.LogicModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

    /// <summary>
    /// The logic editor's start tile in the project tiles region.
    /// </summary>
    public interface ILogicTileViewModel : IQuickNavigationItemViewModel
    {
        int SortIndex { get; }
    }
}
