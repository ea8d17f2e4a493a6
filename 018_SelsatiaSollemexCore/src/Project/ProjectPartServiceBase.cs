/*
 * Base class for services tied to one project part. It keeps the repository factory for subclasses
 * and reports the part's system type, which it reads once from the abstract ProjectPart.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Project
{
    public abstract class ProjectPartServiceBase : IProjectPartService
    {
        private readonly Lazy<SystemTypeEnum> systemType;

        protected ProjectPartServiceBase(IRepositoryFactory repositoryFactory)
        {
            RepositoryFactory = repositoryFactory;
            // The lazy keeps this constructor from calling the subclass's ProjectPart. The first
            // value read is returned on every later SystemType call.
            systemType = new Lazy<SystemTypeEnum>(() => ProjectPart.SystemType);
        }

        public abstract IProjectPartModel ProjectPart { get; }

        public SystemTypeEnum SystemType
        {
            get { return systemType.Value; }
        }

        protected IRepositoryFactory RepositoryFactory { get; private set; }
    }
}
