using System.ComponentModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// Represents a commissioning operation of a sollemex device
    /// </summary>
    public interface IConfigurableCommissioningOperation : INotifyPropertyChanged, IConfigurationOperationResult
    {
        /// <summary>
        /// Gets the current commissioning state of the model this viewmodel represents
        /// </summary>
        ConfigurationStatesEnum ConfiguringStatus { get; }

        /// <summary>
        /// Components of the device that take part in configuration.
        /// </summary>
        IObservableCollection<IConfigurableCommissioningComponent> ConfigurableCommissioningComponents { get; }
        bool IsRunning { get; }

        /// <summary>
        /// Requests an abort; AbortInProgress covers the time until the device confirms it.
        /// </summary>
        void AbortConfiguration();
        Task ExecuteCommissioning();
        /// <summary>
        /// Works out the overall status from the component results.
        /// </summary>
        void UpdateOverallStatus();
        /// <summary>
        /// Sets the overall status back before a new run.
        /// </summary>
        void ResetOverallStatus();
    }
}
