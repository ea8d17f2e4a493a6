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
        /// The system type is read once, on first access, and then cached; later changes to the
        /// current project part are not seen.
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
            get { return this.systemType.Value; }
        }
    }
}
