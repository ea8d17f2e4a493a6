/*
 * Supplies read-only bootstrapping settings: the database file path, the absolute and relative
 * service URLs, whether HTTP responses are sent chunked, the sync and journal modes as strings,
 * and any further settings as key and value pairs.
 */
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.IoC
{
    public interface IIocBootstrapperConfiguration
    {
        string DatabaseFilePath { get; }

        string ConfigurationServiceAbsoluteUrl { get; }

        string ConfigurationServiceRelativeUrl { get; }

        bool SendHttpChunked { get; }

        string SyncMode { get; }

        string JournalMode { get; }

        IEnumerable<KeyValuePair<string, string>> Values { get; }
    }
}
