/*
 * Picks, for a device package id, the parser for components-state responses and the parser for
 * current-component responses.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IGdsComponentsStateResponseParserProvider
    {
        IGdsComponentsStateResponseParser GetComponentsStateParser(string devicePackageId);
        IGdsCurrentComponentResponseParser GetCurrentComponentParser(string devicePackageId);
    }
}
