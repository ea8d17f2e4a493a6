/*
 * Runs a major change over a list of entries for a new project id, reporting a status and a
 * message.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IMajorChangeHandler
    {
        IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId);
    }
}
