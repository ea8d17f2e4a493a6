/*
 * Carries an IPC flag and a string-keyed dictionary of device settings to be set. ToString appends
 * a readable list of the dictionary entries to the type name.
 */
using System.Collections.Generic;
using System.Text;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to set device configuration.
    /// </summary>
    public class GdsRequestToSetDeviceConfiguration : GdsRequestBase, IGdsRequestToSetDeviceConfiguration
    {
        /// <inheritdoc />
        public bool Ipc { get; }

        /// <inheritdoc />
        public IDictionary<string, object> DeviceConfiguration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToSetDeviceConfiguration"/> class.
        /// </summary>
        public GdsRequestToSetDeviceConfiguration(bool ipc = true, IDictionary<string,object> configuration = null, string requestId = null)
            : base(requestId)
        {
            Ipc = ipc;
            // The caller's dictionary is kept by reference, not copied. It may be null, which is
            // its default.
            DeviceConfiguration = configuration;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // GdsRequestBase does not override ToString, so the prefix is the full type name.
            return base.ToString() + " - DeviceConfiguration: " + GetDeviceConfigurationString();
        }

        private string GetDeviceConfigurationString()
        {
            var builder = new StringBuilder();
            // A null dictionary adds nothing, while an empty one yields a single " | " separator.
            if (DeviceConfiguration != null)
            {
                foreach (var config in DeviceConfiguration)
                {
                    builder.Append(" | ");
                    // Each entry is written as key:value using the value's own ToString. For {a:1,
                    // b:true} the whole string ends in " | a:1 | b:True | ".
                    builder.Append($"{config.Key}:{config.Value}");
                }
                builder.Append(" | ");
            }

            return builder.ToString();
        }
    }
}
