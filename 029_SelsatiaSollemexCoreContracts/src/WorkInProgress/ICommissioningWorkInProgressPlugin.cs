/*
 * A work-in-progress plugin that also raises property change notifications and reports whether
 * processes are running.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.WorkInProgress
{
    public interface ICommissioningWorkInProgressPlugin : IWorkInProgressPlugin, INavigationInformation, ISupportedActions, INotifyPropertyChanged
    {
        bool AreProcessesRunning { get; }
    }
}
