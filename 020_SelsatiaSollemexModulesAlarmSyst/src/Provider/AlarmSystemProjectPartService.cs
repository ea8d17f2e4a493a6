/*
 * Gives alarm-system code the current project part, its system type and the sub-device under its
 * physical device. The part is requested from the current project provider on every access, while
 * the system type is read once and cached.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public class AlarmSystemProjectPartService : IAlarmSystemProjectPartService
    {
        #region constructor
        public AlarmSystemProjectPartService(ICurrentProjectProvider projectProvider, IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            currentProjectProvider = projectProvider;
            // The first read of SystemType reads ProjectPart at that moment and keeps the result
            // for the service's lifetime, so a later project switch does not change it.
            systemType = new Lazy<SystemTypeEnum>(() => ProjectPart.SystemType);
        }
        #endregion

        #region public properties

        public IProjectPartModel ProjectPart => currentProjectProvider.GetProjectPart<IAlarmSystemProjectPartModel>();

        public SystemTypeEnum SystemType => systemType.Value;
        #endregion

        #region private fields
        private readonly ICurrentProjectProvider currentProjectProvider;
        private IRepositoryFactory repositoryFactory;
        private Lazy<SystemTypeEnum> systemType;
        #endregion


        #region public methods

        /// <summary>
        /// Returns null when there is no project part or it has no physical device. Otherwise
        /// Single expects exactly one physical device holding exactly one sub-device, and throws if
        /// either count differs.
        /// </summary>
        public ISubDeviceModel GetSubDevice()
        {
            if (ProjectPart != null)
            {
                using (var repository = repositoryFactory.CreateRepository())
                {
                    var cpu = repository.GetChildCollection<IPhysicalDeviceModel>(ProjectPart, QualifiedName.PhysicalDevice);

                    if (cpu.Any())
                    {
                        return repository.GetChildCollection<ISubDeviceModel>(cpu.Single(), QualifiedName.SubDevice).Single();
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
