/*
 * Merges the outcomes of commissioning and of a configuration run into one result notification.
 * Callers report starts through SetCommissioningActive and the running configuration state, and
 * report outcomes through HandleCommissioningResult and HandleConfigurationState. Each outcome is
 * stored, and a TryShow method then decides whether to notify now or wait. If the other process
 * was never started, the outcome is reported alone. If both were started, nothing is sent until
 * both outcomes exist, and then the worst one wins. Every notification clears all state, so the
 * next start begins a fresh cycle.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Services
{
    internal class DualTecCommissioningNotificationHandler : NotifyBindableBase, IDualTecCommissioningNotificationHandler
    {
        private readonly ICommissioningResultNotifier commissioningResultNotifier;
        /// <summary>
        /// NotSet means no outcome has arrived yet, and the Done properties test against it.
        /// </summary>
        private ResultLevel CommissioningResult { get; set; } = ResultLevel.NotSet;
        private ResultLevel ConfigurationResult { get; set; } = ResultLevel.NotSet;

        public DualTecCommissioningNotificationHandler(ICommissioningResultNotifier commissioningResultNotifier)
        {
            this.commissioningResultNotifier = commissioningResultNotifier;
        }

        public bool CommissioningSuccessful
        {
            get => Get<bool>();
            set => Set(value);
        }

        private bool CommissioningWasInitialized { get; set; }
        private bool ConfigurationWasDetected { get; set; }
        private bool CommissioningDone => !CommissioningResult.Equals(ResultLevel.NotSet);
        private bool ConfigurationDone => !ConfigurationResult.Equals(ResultLevel.NotSet);

        public void SetCommissioningActive()
        {
            CommissioningWasInitialized = true;
            // Clears the bindable flag so a success from an earlier cycle does not stay visible
            // while a new run is in progress.
            CommissioningSuccessful = false;
        }

        public void SetConfigurationActive()
        {
            ConfigurationWasDetected = true;
            CommissioningSuccessful = false;
        }

        public void HandleCommissioningResult(ResultLevel commissioningResult)
        {
            CommissioningResult = commissioningResult;
            TryShowCommissioningResult();
        }

        /// <summary>
        /// Finished or failed states count only after a running state has been seen, so a stray
        /// finish does nothing. Any other enum value is ignored.
        /// </summary>
        public void HandleConfigurationState(ConfigurationStatesEnum currentConfigurationState)
        {
            switch (currentConfigurationState)
            {
                case ConfigurationStatesEnum.ConfigurationCurrentlyRunning:
                    SetConfigurationActive();
                    break;
                case ConfigurationStatesEnum.ConfigurationSuccessfullyFinished:
                    if (ConfigurationWasDetected)
                    {
                        ConfigurationResult = ResultLevel.Success;
                        TryShowConfiguringResult();
                    }
                    break;
                case ConfigurationStatesEnum.ConfigurationProcessFailed:
                    if (ConfigurationWasDetected)
                    {
                        ConfigurationResult = ResultLevel.Error;
                        TryShowConfiguringResult();
                    }
                    break;
            }
        }

        /// <summary>
        /// Example: configuration is running and commissioning reports Warning. The result is
        /// stored and the method waits. When the configuration later finishes,
        /// TryShowConfiguringResult finds CommissioningDone and evaluates both outcomes.
        /// </summary>
        private void TryShowCommissioningResult()
        {
            if (ConfigurationWasDetected)
            {
                if (ConfigurationDone)
                {
                    EvaluateResultNotifier();
                }
            }
            else
            {
                ShowResultNotifier(CommissioningResult);
            }
        }

        private void TryShowConfiguringResult()
        {
            if (CommissioningWasInitialized)
            {
                if (CommissioningDone)
                {
                    EvaluateResultNotifier();
                }
            }
            else
            {
                ShowResultNotifier(ConfigurationResult);
            }
        }

        /// <summary>
        /// Worst outcome wins, with Error above Warning above Success. For example, commissioning
        /// Warning plus configuration Success notifies Warning.
        /// </summary>
        private void EvaluateResultNotifier()
        {
            if (CommissioningResult.Equals(ResultLevel.Error) || ConfigurationResult.Equals(ResultLevel.Error))
            {
                ShowResultNotifier(ResultLevel.Error);
            }
            else if (CommissioningResult.Equals(ResultLevel.Warning) || ConfigurationResult.Equals(ResultLevel.Warning))
            {
                ShowResultNotifier(ResultLevel.Warning);
            }
            else
            {
                ShowResultNotifier(ResultLevel.Success);
            }
        }

        /// <summary>
        /// All state is reset before notifying, so a late outcome for the finished cycle is treated
        /// as a new, standalone one.
        /// </summary>
        private void ShowResultNotifier(ResultLevel result)
        {
            CommissioningWasInitialized = false;
            ConfigurationWasDetected = false;
            CommissioningResult = ResultLevel.NotSet;
            ConfigurationResult = ResultLevel.NotSet;
            commissioningResultNotifier.Notify(new Result { Status = result });
            // True only for a combined or single Success. Warning and Error both leave it false.
            CommissioningSuccessful = ResultLevel.Success.Equals(result);
        }
    }
}
