/*
 * Builds the settings for the device pairing note dialog from a project device template, a
 * discovered device and an optional live device connection. The pairing context selects the dialog
 * title, and only commissioning compares firmware versions. Version, MAC and name texts are copied
 * from the two device objects. When the template has no device id and a connection exists, the
 * device's own configuration is read. That decides whether a backup option is shown and, if so,
 * which stored project carries a matching id so its name can be displayed.
 */
namespace Selsatia.Sollemex.Core.Device.Assignment
{
   using System;
   using System.Linq;
   using System.Xml;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Device;
   using Selsatia.Sollemex.Core.Contracts.Discovery;
   using Selsatia.Sollemex.Core.Contracts.GdsApi;
   using Selsatia.Sollemex.Core.Contracts.Package;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Core.Device.Assignment.Interfaces;
   using Selsatia.Sollemex.Resources;
   using Selsatia.Sollemex.Universal.Types;
   using System.Threading.Tasks;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

   internal class PairingNoteConfigurationFactory : IPairingNoteConfigurationFactory
   {
      private readonly IRepositoryFactory repositoryFactory;

      public PairingNoteConfigurationFactory(IRepositoryFactory repositoryFactory)
      {
         this.repositoryFactory = repositoryFactory;
      }

      public async Task<DevicePairingNoteConfiguration> Create(IPhysicalDeviceModel device, IDiscoveredDeviceModel discoveredDevice, IStatefulDeviceConnection statefulDeviceConnection, DevicePairContext context)
      {
         var configuration = new DevicePairingNoteConfiguration();

         // Only commissioning compares firmware. In other contexts neither flag is assigned here,
         // so the alarm-system message below depends on whatever FirmwareUpgradeNeeded holds by
         // default.
         if (context.Equals(DevicePairContext.Commissioning))
         {
            configuration.DialogTitle = Resources.DevicePairDialogHeaderCommissioning;
            // A template version greater than the discovered device's marks an upgrade, a smaller
            // one a downgrade, and equal versions mark neither.
            configuration.FirmwareUpgradeNeeded = device.FirmwareVersion > discoveredDevice.FirmwareVersion;
            configuration.FirmwareDowngradeNeeded = device.FirmwareVersion < discoveredDevice.FirmwareVersion;
         }
         else
         {
            configuration.DialogTitle = Resources.DevicePairDialogHeaderGeneral;
         }

         // These texts are null whenever the object or its firmware version is null.
         configuration.TemplateFirmwareVersion = device?.FirmwareVersion?.ToString();
         configuration.DeviceFirmwareVersion = discoveredDevice?.FirmwareVersion?.ToString();
         configuration.DeviceMacAddress = discoveredDevice?.MacAddress;
         configuration.DeviceName = discoveredDevice?.EntityName;

         // The alarm-system update message requires both an upgrade and a template whose system
         // type is Alarm.
         configuration.ShowAlarmSystemFirmwareUpdateMessage =
             configuration.FirmwareUpgradeNeeded
             && SystemTypeEnum.Alarm.Equals(device?.SystemType);

         // The device query only happens for a template without a device id. ConfigureAwait(false)
         // means the rest of the method may continue off the caller's synchronization context.
         if (string.IsNullOrEmpty(device?.DeviceId) && statefulDeviceConnection != null)
         {
            var deviceResult = await statefulDeviceConnection.GetDeviceConfigurationIpcAsync(false, true).ConfigureAwait(false);

            if (deviceResult != null && deviceResult.Success)
            {
               var projectId = deviceResult.Result?.ProjectId;
               // Backup is offered when the device reports a project id that is neither empty nor
               // equal to the string form of Guid.Empty.
               configuration.ShowBackup = !string.IsNullOrEmpty(projectId)
                               && projectId != Guid.Empty.ToString();

               var obvobexProjectLoadedValue = string.Empty;

               // When the device reports ObvobexProjectLoaded, that flag overrides the project-id
               // check; XmlConvert accepts only "true", "false", "1" or "0" and throws on anything
               // else.
               if (configuration.ShowBackup &&
                   deviceResult.Result?.Ipc?.TryGetValue("ObvobexProjectLoaded", out obvobexProjectLoadedValue) == true)
               {
                  configuration.ShowBackup = XmlConvert.ToBoolean(obvobexProjectLoadedValue);
               }

               if (configuration.ShowBackup)
               {
                  // The repository is disposed after the lookup. The null-conditional calls let a
                  // missing factory, repository or collection simply leave ProjectName unset.
                  using (IRepository repository = repositoryFactory?.CreateRepository())
                  {
                     // Matching uses Contains, so a stored project qualifies when its id appears
                     // anywhere in the reported project id string. The first such project wins.
                     var project = repository?.GetCollection<IProjectModel>(IdObject.GetChildCollectionUri(string.Empty, QualifiedName.Projects))?
                                 .FirstOrDefault(p => projectId?.Contains(p.Id.Id) == true);

                     configuration.ProjectName = project?.EntityName;
                  }
               }
            }
         }

         return configuration;
      }
   }
}
