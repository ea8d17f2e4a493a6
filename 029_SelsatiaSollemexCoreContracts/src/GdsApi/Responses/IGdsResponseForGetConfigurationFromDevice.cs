/*
 * Device variant of the configuration response, adding the device type, a nested parameter map and
 * alarm hardware data, and extending IGdsResponse.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using System.Collections.Generic;

    public interface IGdsResponseForGetConfigurationFromDevice : IGdsResponseForGetConfiguration, IGdsResponse
    {
        string DeviceType { get; }

        IDictionary<string, IDictionary<string, string>> Parameters { get; }

        string AlarmHardwareId { get; }

        /// <summary>
        /// Exposed as a plain sequence of component strings.
        /// </summary>
        IEnumerable<string> AlarmLearnedComponents { get; }
    }
}
