using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess
{
    /// <summary>
    /// The root of the visualization user-access tree of the selected user.
    /// </summary>
    public interface IVisuUserAccessListViewModel : INotifyPropertyChanged, IDisposable
    {
        IObservableCollection<IVisuUserAccessItemViewModel> Items { get; }

        int FunctionsTotal { get; }

        int FunctionsAccessible { get; }

        void Initialize();
    }
}
