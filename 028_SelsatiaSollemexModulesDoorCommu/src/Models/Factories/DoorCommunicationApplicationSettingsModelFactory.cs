/*
 * Creates door communication application settings models through the generic settings factory
 * interface, binding each new model to the given id object.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models.Factories
{
    public class DoorCommunicationApplicationSettingsModelFactory: IApplicationSettingsModelFactory<IDoorCommunicationApplicationSettingsModel>
    {
        public IDoorCommunicationApplicationSettingsModel Create(IIdObject idObject, string settingsId)
        {
            // Each model starts active, and the settings id is reused as its entity name.
            return new DoorCommunicationProjectSettingModel(idObject)
            {
                IsActive = true,
                EntityName = settingsId,
            };
        }
    }
}
