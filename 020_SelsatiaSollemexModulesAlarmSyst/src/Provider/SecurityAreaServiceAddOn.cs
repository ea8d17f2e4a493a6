using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Universal.Types;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public class SecurityAreaServiceAddOn : IZoneServiceAddOn
    {
        #region Private Fields

        private readonly ISecurityAreaService securityAreaService;

        #endregion Private Fields

        #region c'tor

        public SecurityAreaServiceAddOn(ISecurityAreaService securityAreaService)
        {
            this.securityAreaService = securityAreaService;
        }

        #endregion c'tor

        #region Public Methods

        public void CreateDefaultAssociation(IRepository repository, ILocationModel modelTemplate,
            ILocationModel parent)
        {
            ISecurityAreaModel securityArea = null;

            // Without a parent there are no associated zones to inherit, so the search falls
            // through to the project default.
            if (parent != null)
            {
                // A new location inherits the first security area associated with its parent.
                securityArea = securityAreaService.GetAssociatedZones<ISecurityAreaModel>(parent, null).FirstOrDefault();
            }

            if (securityArea == null)
            {
                // First() throws if the project has no zone collection. This path also runs
                // when parent is null, so GetParent must accept null.
                var zoneCollection =
                    repository.GetChildCollection<IZoneModel>(repository.GetParent<IProjectModel>(parent),
                                QualifiedName.Node)
                        .First();

                // Falls back to the first security area with the MainSecurityArea type; this can
                // still be null if none exists.
                securityArea = repository.GetChildCollection<ISecurityAreaModel>(zoneCollection, QualifiedName.Node).FirstOrDefault(sam => sam.UiType.Equals(Universal.Types.UiTypeEnum.MainSecurityArea));
            }

            securityAreaService.CreateAssociation(repository, modelTemplate, securityArea);
        }

        #endregion Public Methods
    }
}
