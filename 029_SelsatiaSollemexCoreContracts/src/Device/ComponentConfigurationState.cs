/*
 * Holds a component's identifier together with the outcome of its configuration, both built on the
 * deferred-eventing base so that changes are raised as property notifications.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class ComponentConfigurationState : DeferredModelEventsBase, IComponentConfigurationState
    {
        public ComponentConfigurationState()
        {
            // The result is created once here and the property has no setter, so listeners can
            // keep a reference to it for the object's whole lifetime.
            ConfigurationResult = new ComponentConfigurationResult();
        }

        public string ComponentId
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public IConfigurationResult ConfigurationResult { get; }

        internal class ComponentConfigurationResult : DeferredModelEventsBase, IConfigurationResult
        {
            private ComponentStates? state;

            public ComponentStates? State
            {
                get { return state; }
                // State uses its own backing field instead of Get/Set, and raises the change by
                // name on every assignment, even when the value is unchanged.
                set
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }

            public string Timestamp
            {
                get { return Get<string>(); }
                set { Set(value); }
            }

            public string SuccessConfigurationId
            {
                get { return Get<string>(); }
                set { Set(value); }
            }
        }
    }
}
