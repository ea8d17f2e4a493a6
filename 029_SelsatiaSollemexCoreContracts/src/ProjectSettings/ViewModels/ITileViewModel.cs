/*
 * Bindable tile with texts, an open command, enabled and finished flags, a sort index and an icon
 * key.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels
{
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Because it inherits INotifyPropertyChanged, bound views can observe changes to these
    /// read-only properties.
    /// </summary>
    public interface ITileViewModel : INotifyPropertyChanged
    {
        string MenuOpenString { get; }

        string Loading { get; }

        bool IsEnabled { get; }

        ICommand OpenCommand { get; }

        bool IsFinished { get; }

        string TileName { get; }

        string TileDescription { get; }
        
        int SortIndex { get; }

        /// <summary>
        /// The ResourceKey of the icon
        /// </summary>
        string IconResourceKey { get; }
    }
}
