/*
 * Holds one component's configuration result under a component id; the result may come from either
 * the V1 or the V2 contract. State, parsed state and timestamp are read through to that result.
 * Update merges a newer result into the held one and raises a deferred property change only when
 * the merge reports a difference. GetIsOutdated compares the stored success configuration id with
 * the component model's current change id. The nested V1 class carries the raw state, timestamp
 * and success id.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
    using Selsatia.Sollemex.Core.Commissioning.Interfaces;
    using Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;

    internal class ComponentConfigurationState : DeferredModelEventsBase, IComponentConfigurationState
    {
        public ComponentConfigurationState(string componentId, IConfigurationResultV1 dcsConfigurationResult)
        {
            this.ComponentId = componentId;
            this.ConfigurationResult = dcsConfigurationResult;
        }
        public ComponentConfigurationState(string componentId, IConfigurationResultV2 dcsConfigurationResult)
        {
            this.ComponentId = componentId;
            this.ConfigurationResult = dcsConfigurationResult;
        }

        /// <summary>
        /// The result is kept in the base class's Get/Set store rather than a field. State,
        /// StateEnum and Timestamp all dereference it, so they throw while it is null.
        /// </summary>
        public IConfigurationResult ConfigurationResult {
            get => Get<IConfigurationResult>();
            set => Set(value);
        }

        public string State => this.ConfigurationResult.State;

        public string ComponentId { get; set; }

        public ComponentResultStates? StateEnum => ComponentResultState.From(this.ConfigurationResult.State);

        public string Timestamp => this.ConfigurationResult.Timestamp;

        public override string ToString()
        {
            return $"Enum: {this.StateEnum}; Code: {this.State}; ComponentId: {this.ComponentId}";
        }

        /// <summary>
        /// Returns true for any non-null input, even if nothing changed, so the return value only
        /// says the input was usable. The change notification depends solely on the held result's
        /// own Update.
        /// </summary>
        public bool Update(IConfigurationResult g)
        {
            if (g != null)
            {
                var needUpdate = this.ConfigurationResult.Update(g);
                if (needUpdate)
                {
                    this.SetNotifyPropertyChangeAction(nameof(this.ConfigurationResult));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a result that carries a success configuration id can be outdated. For example,
        /// success id "7" against model change id "8" gives true; a result without that interface
        /// always gives false.
        /// </summary>
        public bool GetIsOutdated(IComponentModel componentModel)
        {
            return this.ConfigurationResult is IConfigurationSuccessId successId && successId.SuccessConfigurationId != componentModel.ObvobexChangeId;
        }

        internal class JSonConfigurationResultV1 : DeferredModelEventsBase, IJSonConfigurationResultV1
        {
            private string state;

            public string Urn { get; set; }

            public string State
            {
                get => this.state;

                set
                {
                    this.state = value;
                    // State keeps its own field and raises the notification directly, while
                    // Timestamp and SuccessConfigurationId go through the base store.
                    this.OnPropertyChanged(nameof(this.State));
                }
            }

            public string Timestamp
            {
                get => this.Get<string>();
                set => this.Set(value);
            }

            public string SuccessConfigurationId
            {
                get => this.Get<string>();
                set => this.Set(value);
            }
        }
    }
}
