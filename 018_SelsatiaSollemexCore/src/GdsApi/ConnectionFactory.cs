/*
 * Hands out device connections by calling a synchronizer factory delegate supplied at
 * construction.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Interfaces;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class ConnectionFactory : IConnectionFactory
    {
        private readonly Func<IGdsApiSynchronizer> createGdsApuApiSynchronizer;

        public ConnectionFactory(Func<IGdsApiSynchronizer> createGdsApuApiSynchronizer)
        {
            this.createGdsApuApiSynchronizer = createGdsApuApiSynchronizer;
        }

        public IGdsApiSynchronizer CreateConnection(string deviceId)
        {
            // The deviceId argument is not used; every call simply returns what the delegate
            // produces.
            return createGdsApuApiSynchronizer();
        }
    }
}
