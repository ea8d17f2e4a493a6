/*
 * Channel variant of the configuration response, adding channel and extended type strings and
 * metadata; it also extends IGdsResponse, so Request is available.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using System.Collections.Generic;

    public interface IGdsResponseForGetConfigurationFromChannel : IGdsResponseForGetConfiguration, IGdsResponse
    {
        string ChannelType { get; }

        string ExtendedType { get; }

        IDictionary<string, string> MetaData { get; }

        /// <summary>
        /// Two-level string map in which each outer key leads to its own key/value dictionary.
        /// </summary>
        IDictionary<string, IDictionary<string, string>> Parameters { get; }
    }
}
