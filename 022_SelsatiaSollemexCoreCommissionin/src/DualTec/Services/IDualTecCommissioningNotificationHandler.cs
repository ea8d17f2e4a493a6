/*
 * Contract of the handler that merges commissioning and configuration outcomes. Because it raises
 * property change events, CommissioningSuccessful can be bound.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Services
{
    internal interface IDualTecCommissioningNotificationHandler : INotifyPropertyChanged
    {
        bool CommissioningSuccessful { get; }

        void SetCommissioningActive();

        void HandleCommissioningResult(ResultLevel commissioningResult);

        void HandleConfigurationState(ConfigurationStatesEnum currentConfigurationState);
    }
}
