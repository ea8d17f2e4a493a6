/*
 * Holds a device's per-component configuration states and creates new ones through a factory
 * chosen by the major number of JsonVersion. Add first checks for an existing state through Get,
 * then resolves the factory from the Autofac IIndex and appends what it builds to the
 * deferred-eventing collection. JsonVersion must be set before Add has any effect. A nested
 * decorator wraps a fresh DeviceCommissioningState and forwards every member to it. It also logs
 * an error when a version below 2 is set while the current project has SyriTro set.
 */
using System;
using System.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class DeviceCommissioningState : EntityModelBase, IDeviceCommissioningState
    {
        /// <summary>
        /// Factories keyed by major JSON version; each takes a component id string and returns a
        /// new configuration state.
        /// </summary>
        private readonly IIndex<int, Func<string, IComponentConfigurationState>> createConfigurationByVersion;

        public DeviceCommissioningState(IIdObject idObject, IIndex<int, Func<string, IComponentConfigurationState>> createConfigurationByVersion) : base(idObject)
        {
            this.createConfigurationByVersion = createConfigurationByVersion;
            ComponentConfigurationStates = new DeferredEventingObservableCollection<IComponentConfigurationState>();
        }

        public string DeviceId { get; set; }

        /// <inheritdoc />
        public IDeferredEventingObservableCollection<IComponentConfigurationState> ComponentConfigurationStates { get; internal set; }

        /// <summary>
        /// version of the json generated last time by midas. This is neccessary because older versions may break the apps UI if used unknowingly
        /// </summary>
        public Version JsonVersion
        {
            get => Get<Version>(nameof(JsonVersion));
            set => Set(value, nameof(JsonVersion));
        }

        /// <summary>
        /// Returns the first state whose ComponentId equals the given object's Id, or null when
        /// none matches.
        /// </summary>
        public IComponentConfigurationState Get(IIdObject configurableComponentId)
        {
            return ComponentConfigurationStates.FirstOrDefault(ccs => ccs.ComponentId.Equals(configurableComponentId.Id));
        }

        public void Add(IIdObject componentId)
        {
            // Does nothing when a state for the id already exists, when JsonVersion is unset, or
            // when no factory is registered for its major number; for example, JsonVersion 2.1
            // uses the factory under key 2.
            if (Get(componentId) == null && JsonVersion != null && createConfigurationByVersion.TryGetValue(JsonVersion.Major, out var createConfiguration))
            {
                var created = createConfiguration(componentId.Id);
                ComponentConfigurationStates.Add(created);
            }
        }

        internal class DeviceCommissioningStateVersionGuard : EntityModelBase, IDeviceCommissioningState
        {
            private static readonly ILog Log =
                EnUsLogManager.GetLogger(typeof(DeviceCommissioningStateVersionGuard));
            /// <summary>
            /// Inner instance built from the same id and factories; every member of the decorator
            /// delegates to it.
            /// </summary>
            private readonly IDeviceCommissioningState decorated;
            private readonly ICurrentProjectProvider projectProvider;

            public DeviceCommissioningStateVersionGuard(IIdObject id, ICurrentProjectProvider projectProvider,
                IIndex<int, Func<string, IComponentConfigurationState>> componentConfigurationStateCreators)
                : base(id)
            {
                decorated = new DeviceCommissioningState(id, componentConfigurationStateCreators);
                this.projectProvider = projectProvider;
            }

            public static bool Enabled { get; set; } = true;

            public string DeviceId
            {
                get => decorated.DeviceId;
                set => decorated.DeviceId = value;
            }

            public IDeferredEventingObservableCollection<IComponentConfigurationState> ComponentConfigurationStates => decorated.ComponentConfigurationStates;

            public Version JsonVersion
            {
                get => decorated.JsonVersion;
                set
                {
                    // Only logs: the value is stored below regardless. A null value, a project
                    // without SyriTro or a major of 2 or more skips the message.
                    if (projectProvider.GetCurrentOpenedProject()?.SyriTro == true && value?.Major < 2)
                    {
                        Log.Error($"There is a mismatch regarding the selsatia one device commissioning state version {value}. This project is running selsatia one components. So the json version must be 2 or greater");
                    }

                    decorated.JsonVersion = value;
                }
            }

            public IComponentConfigurationState Get(IIdObject componentId)
            {
                return decorated.Get(componentId);
            }

            public void Add(IIdObject componentId)
            {
                decorated.Add(componentId);
            }
        }
    }
}
