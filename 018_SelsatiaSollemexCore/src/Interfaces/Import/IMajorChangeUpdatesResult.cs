/*
 * Major-change update results that add a collection of messages to the overall status.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IMajorChangeUpdatesResult: IMajorChangeResults
    {
        ICollection<string> Messages { get; }
    }
}
