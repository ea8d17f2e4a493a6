/*
 * Creates the visualization editor's settings model when the module settings code asks for one.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Universal.Interfaces;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Models
{
    public class VisuEditorSettingsModelFactory : IModuleSettingsModelFactory<IVisuEditorSettingsModel>
    {
        public IVisuEditorSettingsModel Create(IIdObject idObject, string settingsId)
        {
            // The settings id becomes the entity name, so two models made from the same id object
            // with different settings ids differ only in that name.
            return new VisuEditorSettingsModel(idObject)
            {
                EntityName = settingsId,
            };
        }
    }
}
