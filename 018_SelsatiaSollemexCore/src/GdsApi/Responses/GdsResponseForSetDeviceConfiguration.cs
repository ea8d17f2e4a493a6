/*
 * Response to a device configuration change that adds only the RestartRequired flag to the base
 * response. CreateDefault gives an errored instance with that flag false, and ToString appends it
 * after the base text, as in ", RestartRequired: True".
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using System;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;


namespace Selsatia.Sollemex.Core.GdsApi.Responses {
    public class GdsResponseForSetDeviceConfiguration : GdsResponseBase, IGdsResponseForSetDeviceConfiguration {
        /// <summary>
        /// Whether a restart is required to activate new settings.
        /// </summary>
        public bool RestartRequired { get; internal set; }

        public static IGdsResponseForSetDeviceConfiguration CreateDefault() {
            return new GdsResponseForSetDeviceConfiguration() { HasError = true };
        }

        public override string ToString() {
            return String.Format("GdsResponseForSetDeviceConfiguration | {0}, RestartRequired: {1}", base.ToString(), RestartRequired);
        }
    }
}
