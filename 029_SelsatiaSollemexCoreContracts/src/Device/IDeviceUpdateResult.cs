/*
 * Update outcome listing deleted entities, plus deleted entities that were in use, each paired
 * with a second service object in a tuple.
 */
using System;
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceUpdateResult
    {
        IEnumerable<IServiceObject> DeletedEntities { get; }

        IEnumerable<Tuple<IServiceObject, IServiceObject>> DeletedUsedEntities { get; }
    }
}
