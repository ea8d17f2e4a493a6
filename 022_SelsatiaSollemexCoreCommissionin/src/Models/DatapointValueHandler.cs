/*
 * Routes a value-changed event by the last colon-separated segment of its URN to one of three
 * injected handlers: configuration state, configuration progress or current component. Each
 * handler gets the original event and the commissioning item unchanged, so the parsing of the new
 * value is left to the handler. A nested handler for progress parses the event's new value as a
 * number and pushes it to the item.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Universal.Logging;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{

    internal class DatapointValueHandler : IDatapointValueHandler
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DatapointValueHandler));
        private readonly IConfigurationStateHandler configurationStateHandler;
        private readonly IConfigurationProgressHandler configurationProgressHandler;
        private readonly ICurrentComponentHandler componentProgressHandler;

        public DatapointValueHandler(IConfigurationStateHandler configurationStateHandler,
                                    IConfigurationProgressHandler configurationProgressHandler,
                                    ICurrentComponentHandler componentProgressHandler)
        {
            this.componentProgressHandler = componentProgressHandler;
            this.configurationProgressHandler = configurationProgressHandler;
            this.configurationStateHandler = configurationStateHandler;
        }


        /// <summary>
        /// Dispatches on an exact, case-sensitive match of the URN suffix, so
        /// "x:y:configuration-progress" matches no case and is only logged. Exactly one handler
        /// runs per event, or none.
        /// </summary>
        public void Handle(IGdsEventForValueChanged valueChangeEvent, IConfigurableCommissioningItemInternal configurableCommissioningItem)
        {
            // For "a:b:Configuration-State" the split gives ["a", "b", "Configuration-State"] and
            // the last element picks the state handler; a URN without colons is compared as a
            // whole, and a null event gives a null suffix that falls to the default branch.
            var lastSlice = valueChangeEvent?.Urn.Split(':').LastOrDefault();
            Log.Debug($"IGdsEventForValueChanged: {valueChangeEvent}");
            
            switch (lastSlice)
            {
                case "Configuration-State":
                    configurationStateHandler.Execute(valueChangeEvent, configurableCommissioningItem);
                    break;
                case "Configuration-Progress":
                    configurationProgressHandler.Execute(valueChangeEvent, configurableCommissioningItem);
                    break;
                case "Current-Component":
                    componentProgressHandler.Execute(valueChangeEvent, configurableCommissioningItem);
                    break;
                // Unknown suffixes are dropped after a debug log, with no exception, so new
                // datapoint types are ignored until a case is added here.
                default:
                    Log.Debug($"dismissed IGdsEventForValueChanged: {valueChangeEvent} because of unrecognized urn suffix '{lastSlice}'");
                    break;
            }
        }

        internal class ConfigurationProgressHandler : IConfigurationProgressHandler
        {
            private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationProgressHandler));

            /// <summary>
            /// Turns the event's new value into a progress number; if the text does not parse, the
            /// item's progress is left unchanged and only a debug line is written.
            /// </summary>
            public void Execute(IGdsEventForValueChanged valueChangeEvent, IConfigurableCommissioningItemInternal configurableCommissioningItem)
            {
                Log.Debug($"Received progress information {valueChangeEvent} for {configurableCommissioningItem}");
                // The invariant culture fixes "." as the decimal point whatever the machine locale
                // is, so "42.5" becomes 42.5; NumberStyles.Number has no exponent flag, so "1e2"
                // fails, and a null value also makes TryParse return false.
                if(double.TryParse(valueChangeEvent.New, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var result))
                {
                    Log.Debug($"Setting progress to {result}");
                    configurableCommissioningItem.SetProgress(result);
                }
                else
                {
                    Log.Debug("Failed to parse progress value");
                }
            }
        }
    }
}
