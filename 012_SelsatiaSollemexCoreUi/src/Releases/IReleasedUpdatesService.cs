/*
 * Holds the shared list of released update items and reports property changes through
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Releases
{
    public interface IReleasedUpdatesService: INotifyPropertyChanged
    {
        SelsatiaObservableCollection<IReleasedUpdateItemViewModel> Updates { get; }
    }
}
