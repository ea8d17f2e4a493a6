/*
 * Combines the work-in-progress plugin, navigation information, supported actions and change
 * notification. It adds Start and Stop calls, each of which takes an untyped model object.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningWorkInProgressPluginController : ICommissioningWorkInProgressPlugin, INavigationInformation, ISupportedActions, INotifyPropertyChanged
    {
        void Start(object model);
        void Stop(object model);
    }
}
