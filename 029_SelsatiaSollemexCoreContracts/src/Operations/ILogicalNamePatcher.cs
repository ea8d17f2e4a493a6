using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    /// <summary>
    /// A logical name patcher to set unique logical names of a newly created entity.
    /// </summary>
    public interface ILogicalNamePatcher
    {
        /// <summary>
        /// Sets the logical name of a newly created entity object to a unique value.
        /// </summary>
        /// <param name="namedObject">The entity with a logical name.</param>
        /// <param name="originObject">The entity from which the copy (namedObject) was created.</param>
        /// <param name="getExistingNames">A delegate that gets a logical name hashset (e.g. ist the location).</param>
        void PatchName(IGdsObject namedObject, IGdsObject originObject, Func<HashSet<string>> getExistingNames);
    }
}
