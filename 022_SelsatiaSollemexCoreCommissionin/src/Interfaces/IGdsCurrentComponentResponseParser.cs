/*
 * Parses a current-component response string. CanParse reports whether a given version is
 * supported.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IGdsCurrentComponentResponseParser
    {
        IGdsCurrentComponent Parse(string currentComponentResult);
        bool CanParse(System.Version version);
    }
}
