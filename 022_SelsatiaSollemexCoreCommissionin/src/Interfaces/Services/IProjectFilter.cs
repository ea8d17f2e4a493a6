/*
 * Works on project content held as a name-to-bytes dictionary. It tries to filter the VisuMaster,
 * optionally for one device id, and reports the names of the filtered entries. It also reads the
 * visualization metadata.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces.Services
{
    public interface IProjectFilter
    {
        bool TryFilterVisuMaster(IDictionary<string, byte[]> content,
            out IReadOnlyCollection<string> filteredEntries, string deviceId = null);

        IVisualizationMetaData GetVisualizationMetaData(IDictionary<string, byte[]> content);
    }
}
