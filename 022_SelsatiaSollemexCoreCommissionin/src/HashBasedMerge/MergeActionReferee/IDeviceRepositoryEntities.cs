/*
 * Declares typed enumeration of device repository entities as key-value pairs. The result is
 * either all entities of type T or only those whose keys match a predicate.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    internal interface IDeviceRepositoryEntities
    {
        IEnumerable<KeyValuePair<IKey, T>> GetEntities<T>();

        IEnumerable<KeyValuePair<IKey, T>> GetEntities<T>(Predicate<IKey> match);
    }
}
