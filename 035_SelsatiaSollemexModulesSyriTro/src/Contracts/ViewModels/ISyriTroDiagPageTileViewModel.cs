using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels
{
    /// <summary>
    /// Quick-navigation tile that opens the diagnostic page of the first paired SyriTro device in
    /// the default browser.
    /// </summary>
    public interface ISyriTroDiagPageTileViewModel : IQuickNavigationItemViewModel, INotifyPropertyChanged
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
