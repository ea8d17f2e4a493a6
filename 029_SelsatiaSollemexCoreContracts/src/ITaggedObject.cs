/*
 * Object that carries a settable sequence of string tags.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ITaggedObject
    {
        IEnumerable<string> Tags { get; set; }
    }
}
