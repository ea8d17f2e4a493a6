/*
 * List item that exposes its name, location, category and type, and offers open, delete, rename
 * and sidebar commands. It wraps a structure item and uses Matches to decide whether it passes a
 * filter text.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ILocatedItemViewModel : IViewModel, INotifyPropertyChanged
    {
        string Name { get; }
        string Location { get; }
        string Category { get; }
        string Type { get; }

        ICommand Open { get; }
        ICommand Delete { get; }
        ICommand Rename { get; }
        ICommand ShowSidebar { get; }
        IStructureItem ViewModel { get; }

        bool Matches(string filterText);
    }
}
