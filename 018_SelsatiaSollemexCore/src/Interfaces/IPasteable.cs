/*
 * Contract that copies service objects by their ids and returns the copies as a list.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IPasteable
    {
        IList<IServiceObject> CopyFrom(IEnumerable<IIdObject> ids);
    }
}
