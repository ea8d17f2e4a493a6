/*
 * Copies project-level system settings into sub-device models. A sub-device can be passed in
 * directly or taken from a physical device's SubDevices collection. Each sub-device is offered to
 * every registered copy operation. Every operation that accepts it runs with the project settings
 * whose SystemType matches the sub-device's. Settings are read again from the current project
 * provider on each sub-device update.
 */
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Operations
{
    public class SubDeviceSynchronizationOperation : ISubDeviceSynchronizationOperation
    {
        private readonly IEnumerable<IAlarmSystemDeviceCopyInformationOperation> synchronizeProjectPartWithSubDeviceOperations;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public SubDeviceSynchronizationOperation(ICurrentProjectProvider currentProjectProvider, IEnumerable<IAlarmSystemDeviceCopyInformationOperation> synchronizeProjectPartWithSubDeviceOperations)
        {
            this.currentProjectProvider = currentProjectProvider;
            // ToList fixes the set of operations once, so every update goes through the same list.
            this.synchronizeProjectPartWithSubDeviceOperations = synchronizeProjectPartWithSubDeviceOperations.ToList();
        }

        public void Execute(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            IObservableCollection<ISubDeviceModel> subDevices = repository.GetChildCollection<ISubDeviceModel>(physicalDeviceModel, Universal.Types.QualifiedName.SubDevices);
            // A device without a SubDevices collection is left unchanged.
            if (subDevices == null)
            {
                return;
            }

            subDevices.ForEach(subDevice => this.UpdateSubDeviceData(repository, subDevice));
        }

        public void Execute(ISubDeviceModel subDeviceModel, IRepository repository)
        {
            this.UpdateSubDeviceData(repository, subDeviceModel);
        }

        private void UpdateSubDeviceData(IRepository repository, ISubDeviceModel subDeviceModel)
        {
            /* Get all settings for systems available in the project. Since there is no relation between the subDeviceModel and the settings
             * we have to check which copy operation is responsible (subDeviceModel.SystemType == settings.SystemType).*/
            IList<ISystemSettingsModel> systemsSettings = this.currentProjectProvider.GetSystemsSettings().ToList();

            foreach (IAlarmSystemDeviceCopyInformationOperation synchronizeProjectPartWithSubDeviceOperation in this.synchronizeProjectPartWithSubDeviceOperations)
            {
                // More than one operation can accept the same sub-device, and each of them runs in
                // list order.
                if (synchronizeProjectPartWithSubDeviceOperation.CanExecute(subDeviceModel))
                {
                    // SingleOrDefault returns null when no settings match and throws
                    // InvalidOperationException when two or more settings share the sub-device's
                    // SystemType.
                    ISystemSettingsModel systemSettings = systemsSettings.SingleOrDefault(settings => settings.SystemType == subDeviceModel.SystemType);
                    // With no matching settings the operation is skipped; for example, a
                    // sub-device whose system has no settings in the project receives no copy at
                    // all.
                    if (systemSettings != null)
                    {
                        synchronizeProjectPartWithSubDeviceOperation.Execute(repository, systemSettings, subDeviceModel);
                    }
                }
            }
        }
    }
}
