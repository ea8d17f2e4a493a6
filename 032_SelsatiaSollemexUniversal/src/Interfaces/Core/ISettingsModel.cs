using System;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Universal.Interfaces.Core
{
    /// <summary>
    /// The user's settings of the client: user name, data point display, and the configuration
    /// service addresses.
    /// </summary>
    public interface ISettingsModel
    {
        string UserName { get; set; }

        DataPointDisplayStyleEnum DataPointDisplayStyle { get; set; }

        SelsatiaObservableCollection<string> ServiceUris { get; }

        string ServiceUri { get; set; }

        string ServiceUriStringForIntegrationTests { get; set; }

        /// <summary>
        /// Remembers that the user confirmed the information about this program version.
        /// </summary>
        void AddConfirmedObvobexVersionInfo(System.Version version);
    }
}
