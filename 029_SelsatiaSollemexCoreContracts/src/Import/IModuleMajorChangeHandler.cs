/*
 * Runs major-change handling over a list of import entries and reports the outcome.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Import
{
    public interface IModuleMajorChangeHandler
    {
        IModuleMajorChangeHandlerResult Execute(IList<IEntry> entries);
    }
}
