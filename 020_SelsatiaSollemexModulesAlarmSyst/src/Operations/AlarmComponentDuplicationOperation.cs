/*
 * Duplicates an alarm component under the project's single alarm sub device. The source is
 * reloaded from the repository by id, copied by the model duplicator under a fresh id in the sub
 * device's components, given a unique logical name and a copied entity name, and cleared of its
 * hardware id before it is created. Only after creation are its sort position, associations and
 * parent-child link copied from the source. The three-argument overload forwards with a null
 * predecessor.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public class AlarmComponentDuplicationOperation : IAssociationDuplicateOperation
    {
        private readonly IModelDuplicator duplicator;
        private readonly IAssociationDuplicationHandler associationHandler;
        private readonly IParentChildHandler parentChildHandler;
        private readonly IAlarmComponentService componentService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        public AlarmComponentDuplicationOperation(IModelDuplicator duplicator, IAssociationDuplicationHandler associationHandler, IParentChildHandler parentChildHandler, IAlarmComponentService componentService, IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.duplicator = duplicator;
            this.associationHandler = associationHandler;
            this.parentChildHandler = parentChildHandler;
            this.componentService = componentService;
            this.devicesCollectionProvider = devicesCollectionProvider;
        }

        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            // Single throws unless exactly one physical device has the alarm system type, and the
            // sub device lookup below likewise needs exactly one sub device under that device.
            var virtualAlarmSubDevice = devicesCollectionProvider
                .GetAllPhysicalDevices()
                .Single(me => me.SystemType == SystemTypeEnum.Alarm);

            var alarmSubDevice = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(virtualAlarmSubDevice).Single();
            
            // copyMe may be an entity or an association model; only its Id is used, to fetch the
            // stored object that is then copied.
            var entity = GetEntity(copyMe, repository);
            var newEntity = duplicator.Execute<IAlarmComponentModel>(entity, IdObject.CreateNewId(alarmSubDevice, QualifiedName.Components));

            this.componentService.SetUniqueLogicalName(newEntity, copyMe as IGdsObject, repository, alarmSubDevice);
            this.componentService.SetEntityNameCopy(copyTarget, newEntity, repository, alarmSubDevice);
            // Cleared so that the copy does not carry the source component's hardware id.
            newEntity.HardwareId = null;
            repository.Create(newEntity);

            // Runs after Create so that the new entity already exists in the repository when sort
            // order and associations that point to it are written.
            associationHandler.CopySortAssociation(newEntity, copyTarget, copyMe, QualifiedName.Components, repository, predecessor);
            associationHandler.Execute(copyMe, newEntity, repository);

            parentChildHandler.Execute(copyMe, newEntity, repository, QualifiedName.Components);

            return new DuplicationResult(new SmartIndex(predecessor, null), newEntity);
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            Execute(copyTarget, copyMe, repository, null);
        }

        private static IServiceObject GetEntity(IServiceObject entityOrAssociationModel, IRepository repository)
        {
            return repository.GetById<IServiceObject>(entityOrAssociationModel.Id);
        }
    }
}
