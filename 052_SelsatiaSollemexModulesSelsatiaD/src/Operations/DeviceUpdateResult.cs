/*
 * Read-only holder for the outcome of a device update: the deleted entities and, as pairs, deleted
 * entities that were in use, both kept exactly as passed in, with no null checks.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class DeviceUpdateResult : IDeviceUpdateResult
    {
        public DeviceUpdateResult(IEnumerable<IServiceObject> deletedEntities, IEnumerable<Tuple<IServiceObject, IServiceObject>> deletedUsedEntities)
        {
            this.DeletedEntities = deletedEntities;
            this.DeletedUsedEntities = deletedUsedEntities;
        }

        public IEnumerable<IServiceObject> DeletedEntities { get; }

        /// <summary>
        /// Each tuple pairs two service objects, and the role of each element is set by whoever
        /// builds the result.
        /// </summary>
        public IEnumerable<Tuple<IServiceObject, IServiceObject>> DeletedUsedEntities { get; }
    }
}
