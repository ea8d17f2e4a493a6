/*
 * Turns a connection command result state into a localized text.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ILocalizedConnectionStateFactory
    {
        string CreateLocalizedConnectionState(ConnectionCommandResultState state);
    }
}
