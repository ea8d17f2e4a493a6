/*
 * Declares one parameterless query that returns a sequence of project strings.
 */
using System.Collections.Generic;

namespace Selsatia.Service.HostManager.Persistence
{
    public interface IOldDataBaseAdapter
    {
        IEnumerable<string> GetProjects();
    }
}
