using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    /// <summary>
    /// Tile for the project-settings page that starts end-user documentation generation; it is
    /// shown only while the opened project has SyriTro set.
    /// </summary>
    public interface IEndUserDocumentationTileViewModel : IQuickNavigationItemViewModel, INotifyPropertyChanged
    {
        string MenuOpenString { get; }
        string Loading { get; }
        bool IsEnabled { get; }
        ICommand OpenCommand { get; }
        bool IsFinished { get; }
        string TileName { get; }
        string TileDescription { get; }
        int SortIndex { get; }
        string IconResourceKey { get; }
    }
}
