/*
 * Abstract base for project-part entity models. IsActive goes through the inherited Get and Set
 * helpers, while SystemType is a plain auto-property.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts
{
    public abstract class ProjectPartModel : EntityModelBase, ISystemSettingsModel
    {
        protected ProjectPartModel(IIdObject idObject) : base(idObject)
        {
        }

        public SystemTypeEnum SystemType { get; set; }

        public bool IsActive { get => Get<bool>(); set => Set(value); }
    }
}
