/*
 * Handles a configuration-state value change for one commissioning item. It maps the raw value to
 * a ConfigurationStatesEnum, stores it on the item, and adds a result entry for the aborted,
 * failed and successful states. It then always asks the item to collect its configuration result.
 * An empty value is only logged and leaves the item untouched.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ConfigurationStateHandler : IConfigurationStateHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationStateHandler));

        public void Execute(
            IGdsEventForValueChanged valueChangeEvent,
            IConfigurableCommissioningItemInternal configurableCommissioningItem)
        {
            if (!string.IsNullOrEmpty(valueChangeEvent.New))
            {
                Log.Info($"CONFIGURING: Configuration state event (ConfigurationChannelUrnService.GdsDeviceComponentsConfiguration.ConfigurationState), new value: {valueChangeEvent.New}");
                // Text unknown to ConfigurationStates.From maps to None, so it adds no result item
                // but still reaches the call after the switch.
                var configuringStatus = ConfigurationStates.From(valueChangeEvent.New);
                configurableCommissioningItem.SetConfiguringStatus(configuringStatus);

                switch (configuringStatus)
                {
                    case ConfigurationStatesEnum.ConfigurationWasAborted: // 3
                        // The aborted result takes as SystemMessage the item's status read back
                        // after SetConfiguringStatus, and unlike the failure cases it is not
                        // passed to SetStatus.
                        IResult resultAborted = new Result
                        {
                            Status = ResultLevel.Error,
                            SystemMessage = configurableCommissioningItem.ConfiguringStatus.ToString(),
                            ErrorDetail = ConfigurableCommissioningItem.GdsDeviceChannelConfigurationStateLocalizer.GetLocalizedConfiguringStatus(valueChangeEvent.New),
                        };
                        configurableCommissioningItem.AddResultItem(resultAborted);
                        break;
                    case ConfigurationStatesEnum.ConfigurationProcessFailed: // 4
                    case ConfigurationStatesEnum.BusNotAvailable: // 5
                    case ConfigurationStatesEnum.SabotageProtection: // 6
                        // The three failure states share one result object that is both set as the
                        // item's status and added to its result list.
                        IResult resultFailed = new Result
                        {
                            ErrorDetail = ConfigurableCommissioningItem.GdsDeviceChannelConfigurationStateLocalizer.GetLocalizedConfiguringStatus(valueChangeEvent.New),
                            Status = ResultLevel.Error,
                        };
                        configurableCommissioningItem.SetStatus(resultFailed);
                        configurableCommissioningItem.AddResultItem(resultFailed);
                        break;
                    case ConfigurationStatesEnum.ConfigurationSuccessfullyFinished: // 2
                        // Success only adds a result item; the item's status is not set here.
                        IResult resultSuccess = new Result
                        {
                            ErrorDetail = ConfigurableCommissioningItem.GdsDeviceChannelConfigurationStateLocalizer.GetLocalizedConfiguringStatus(valueChangeEvent.New),
                            Status = ResultLevel.Success,
                        };
                        configurableCommissioningItem.AddResultItem(resultSuccess);
                        break;
                }

                // Runs for every non-empty value, including None, running and collecting states
                // that matched no case above.
                configurableCommissioningItem.GetConfigurationResultAfterConfigurationDone(configurableCommissioningItem.ConfiguringStatus);
            }
            else
            {
                Log.Debug($"new value was empty: {valueChangeEvent}");
            }
        }
    }
}
