#region

using System;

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

        /// <summary>
        /// The system type as read once, on first access; the SystemType property reads the
        /// current project part on each access instead.
        /// </summary>
        private Lazy<SystemTypeEnum> systemType;

        #region Ctor

        public KnxProjectPartService(ICurrentProjectProvider projectProvider, IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = projectProvider;
            this.systemType = new Lazy<SystemTypeEnum>(() => this.ProjectPart.SystemType);
        }

        #endregion

        #region IKnxProjectPartService implementation

        public IProjectPartModel ProjectPart
        {
            // Resolved on each access, so this follows the current project.
            get { return this.currentProjectProvider.GetProjectPart<IKnxProjectPartModel>(); }
        }

        #endregion

        public SystemTypeEnum SystemType
        {
            get { return this.ProjectPart.SystemType; }
        }
    }
}
