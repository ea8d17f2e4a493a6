/*
 * Finds system settings that are inactive even though at least one physical device sits under
 * them, and either reports them or reactivates them. Validate and CheckAndRepair share
 * GetViolatingSettingModels, so both apply the same selection; both are lazy, so nothing is read
 * or changed until enumeration.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;
   using System.Linq;

   using Selsatia.Sollemex.Core.Contracts.Device;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

   public class ProjectSettingsRule : ProjectIntegrityRuleBase<ISystemSettingsModel>, IProjectIntegrityRepairer
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         var violatingSettingModels = this.GetViolatingSettingModels(objectsToBeChecked, repository);

         foreach (var systemSettingsModel in violatingSettingModels)
         {
           // SystemType fills both placeholders, so the message repeats the same value twice.
           yield return string.Format("The SystemSetting for SystemType [{0}] is disabled, but there is a device with SystemType [{1}].", systemSettingsModel.SystemType, systemSettingsModel.SystemType);
         }
      }

      public IEnumerable<string> CheckAndRepair(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         var violatingSettingModels = this.GetViolatingSettingModels(objectsToBeChecked, repository);

         foreach (var systemSettingsModel in violatingSettingModels)
         {
            // Each reactivated setting is saved on its own, so if enumeration stops early, the
            // settings already repaired stay saved.
            systemSettingsModel.IsActive = true;
            repository.Update(systemSettingsModel);
            repository.SaveChanges();

            yield return string.Format(" The SystemSetting [{0}] got enabled because it houses at least one device.", systemSettingsModel.SystemType);
         }
      }

      private IEnumerable<ISystemSettingsModel> GetViolatingSettingModels(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         var systemSettingModels = this.GetObjectsToCheck(objectsToBeChecked);
         foreach (var systemSettingsModel in systemSettingModels)
         {
            var physicalDevices = repository.GetChildCollection<IPhysicalDeviceModel>(systemSettingsModel);

            // Any stops at the first child device; a setting with no devices, or one that is
            // already active, is never yielded.
            if (!systemSettingsModel.IsActive && physicalDevices.Any())
            {
               yield return systemSettingsModel;
            }
         }
      }
   }
}
