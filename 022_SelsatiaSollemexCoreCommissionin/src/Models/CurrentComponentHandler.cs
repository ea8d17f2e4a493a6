/*
 * Turns current-component value changes into component progress. Execute parses a non-empty value
 * with the parser chosen by the item's package id and passes the result, together with the item's
 * components, to the state tracker. Parse does not check the value itself and is also called
 * directly by ComponentsConfigurationStateLiveTracker.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class CurrentComponentHandler : ICurrentComponentHandler
    {
        private readonly IGdsComponentsStateResponseParserProvider configurationChannelParserProvider;
        private readonly IConfigurableCommissioningComponentStateTracker configurableCommissioningComponentStateTracker;

        public CurrentComponentHandler(IGdsComponentsStateResponseParserProvider configurationChannelParserProvider, IConfigurableCommissioningComponentStateTracker configurableCommissioningComponentStateTracker)
        {
            this.configurableCommissioningComponentStateTracker = configurableCommissioningComponentStateTracker;
            this.configurationChannelParserProvider = configurationChannelParserProvider;
        }

        public void Execute(
            IGdsEventForValueChanged valueChangeEvent,
            IConfigurableCommissioningItemInternal configurableCommissioningItem)
        {
            if (!string.IsNullOrEmpty(valueChangeEvent.New))
            {
                // A null Model gives a null package id, which is passed to the parser provider as
                // is.
                var gdsComponentState = Parse(valueChangeEvent, configurableCommissioningItem.Model?.PackageId);
                configurableCommissioningComponentStateTracker.ApplyProgressFromGds(gdsComponentState, configurableCommissioningItem.ConfigurableCommissioningComponents);
            }
        }

        public IGdsCurrentComponent Parse(
            IGdsEventForValueChanged valueChangeEvent, string packageId)
            =>
            configurationChannelParserProvider.GetCurrentComponentParser(packageId).Parse(valueChangeEvent.New);
    }
}
