/*
 * Exposes the current project's KNX project part and its system type. Nothing is cached: every
 * read of ProjectPart asks the current project provider again, and SystemType reads through
 * ProjectPart, so it follows whatever project is current at call time.
 */
#region

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

#endregion

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class KnxProjectPartService : IKnxProjectPartService
    {
        private readonly ICurrentProjectProvider currentProjectProvider;

        #region Ctor

        public KnxProjectPartService(ICurrentProjectProvider projectProvider, IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = projectProvider;
        }

        #endregion

        #region IKnxProjectPartService implementation

        public IProjectPartModel ProjectPart
        {
            // Asks the provider for a project part typed as IKnxProjectPartModel but returns it as
            // the general interface.
            get { return this.currentProjectProvider.GetProjectPart<IKnxProjectPartModel>(); }
        }

        #endregion

        public SystemTypeEnum SystemType
        {
            // If the provider returns null, this getter throws NullReferenceException.
            get { return this.ProjectPart.SystemType; }
        }
    }
}
