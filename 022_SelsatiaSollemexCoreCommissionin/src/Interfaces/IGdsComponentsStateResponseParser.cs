/*
 * Parses a components-state response string into configuration results. CanParse reports whether a
 * requested version is supported.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IGdsComponentsStateResponseParser
    {
        IEnumerable<IConfigurationResult> Parse(string connectionCommandResult);
        bool CanParse(System.Version requestedVersion);
    }
}
