using System;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IComponentVersions
    {
        Version DataModel { get; }

        Version Obvobex { get; }

        /// <summary>
        /// Tells whether the Obvobex version is too old for the given data model version.
        /// </summary>
        bool ObvobexIsToOld(IProjectVersion datamodelVersion);
    }
}
