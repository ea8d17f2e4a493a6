/*
 * Base entity model for project parts that adds the system type to the base entity. The protected
 * constructor means only derived classes create instances.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Project
{
    public class ProjectPartModel : EntityModelBase, IProjectPartModel
    {
        protected ProjectPartModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public SystemTypeEnum SystemType { get; set; }
    }
}
