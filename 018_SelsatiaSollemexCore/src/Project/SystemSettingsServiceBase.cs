/*
 * Gives system settings services a repository factory and a cached system type, taken from the
 * SystemSettings property that derived classes supply.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using JetBrains.Annotations;
using System;

namespace Selsatia.Sollemex.Core.Project
{
    public abstract class SystemSettingsServiceBase :ISystemSettingsService
    {
        protected IRepositoryFactory RepositoryFactory { get; private set; }
        private readonly Lazy<SystemTypeEnum> systemType;

        #region Implementation of ISystemSettingsService
        public abstract ISystemSettingsModel SystemSettings { get; }
        #endregion

        protected SystemSettingsServiceBase([NotNull] IRepositoryFactory repositoryFactory)
        {
            RepositoryFactory = repositoryFactory;
            // Lazy defers the read of the abstract SystemSettings until SystemType is first used,
            // so the derived class is not touched during base construction. After that first read,
            // later changes to SystemSettings.SystemType are not seen.
            systemType = new Lazy<SystemTypeEnum>(() => SystemSettings.SystemType);
        }

        public SystemTypeEnum SystemType => systemType.Value;
    }
}
