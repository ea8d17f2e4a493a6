/*
 * Aggregate update result: the base class combines the statuses, and Messages starts empty until
 * callers add text.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
    internal class MajorChangeUpdatesResult : MajorChangeResultsBase, IMajorChangeUpdatesResult
    {
        public ICollection<string> Messages { get; } = new List<string>();
    }
}
