/*
 * View-model contract for a single function timer. It adds location names, a read-only Enabled
 * flag that changes through ToggleEnabled, and deletion of the underlying model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts
{
    public interface IFunctionTimerViewModel : IFunctionalItemViewModel, IViewModel, INotifyPropertyChanged
    {
        bool HasSettings { get; }

        IEnumerable<string> LocationNamesRepresentation { get; }

        string LocationName { get; }

        bool Enabled { get; }

        void ToggleEnabled();
        void DeleteFunctionTimerModel();
    }
}
