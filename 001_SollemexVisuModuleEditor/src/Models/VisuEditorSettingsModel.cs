/*
 * Settings model for the visualization editor. It adds no members and only passes the id object
 * on, so whatever settings behaviour it has comes from ModuleSettingsModel.
 */
using Selsatia.Sollemex.Core.ModuleSettings.Model;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Models
{
    public class VisuEditorSettingsModel : ModuleSettingsModel, IVisuEditorSettingsModel
    {
        public VisuEditorSettingsModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
