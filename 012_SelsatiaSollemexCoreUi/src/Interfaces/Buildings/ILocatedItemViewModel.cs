/*
 * Row model for one located item. It exposes read-only name, location, category and type text,
 * commands to open, delete, rename and show a sidebar, the wrapped structure item, and a filter
 * test.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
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
