/*
 * Exposes change log view models as a plain sequence and through an ICollectionView for binding.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IChangeLogViewModel
    {
        ICollectionView View { get; }

        IEnumerable<IViewModel> ChangeLogs { get; }
    }
}
