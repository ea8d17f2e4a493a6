/*
 * Entity model for a module's settings that adds one on/off flag to the base entity. The id object
 * is passed straight to the base.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.ModuleSettings.Model
{
    public class ModuleSettingsModel : EntityModelBase, IModuleSettingsModel
    {
        private bool isActive;
        public ModuleSettingsModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public bool IsActive { get; set; }
    }
}
