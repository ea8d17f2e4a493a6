/*
 * Adds security-area operations on top of the zone handling inherited from ZoneService. These
 * cover reading the inevitability flag for a component's area, finding the single main area,
 * saving one area, and setting the arming order across all areas. Each write creates its own
 * repository and commits with a change-log key, so a method's changes land in one save.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Prism.Events;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public class SecurityAreaService : ZoneService, ISecurityAreaService
    {
        public SecurityAreaService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator)
            : base(repositoryFactory, projectProvider, eventAggregator)
        {
        }

        public bool IsInevitabilityEnabled(IAlarmComponentModel componentModel)
        {
            // Only the first associated area counts; a null or empty result, or a flag that is not
            // true, gives false.
            return GetAssociatedZonesByItsLocation<ISecurityAreaModel>(componentModel)?.FirstOrDefault()?.Inevitability == true;
        }

        public ISecurityAreaModel GetMainSecurityArea()
        {
            // Single throws unless exactly one area has the main UI type.
            return this.GetAllZones<ISecurityAreaModel>().Single(sam => sam.UiType.Equals(UiTypeEnum.MainSecurityArea));
        }

        public void UpdateSecurityArea(ISecurityAreaModel securityAreaModel)
        {
            using (var repository = this.RepositoryFactory.CreateRepository())
            {
                if (!securityAreaModel.ExternalDetectors)
                {
                    // Selections for external detectors are dropped when the feature is off, so
                    // the stored area holds none while it is disabled.
                    securityAreaModel.SelectedEventsForExternalDetectors.Clear();
                }

                repository.Update(securityAreaModel);
                repository.SaveChanges("ChangeLogUpdateZone", new LocalizationElement(securityAreaModel.EntityName));
            }
        }

        public void EnableArmingOrder(bool enabled)
        {
            using (IRepository repository = this.RepositoryFactory.CreateRepository())
            {
                foreach (ISecurityAreaModel securityArea in this.GetAllZones<ISecurityAreaModel>())
                {
                    if (enabled)
                    {
                        // The main area gets order 1 and every other area 2, while disabling
                        // resets all of them to 0. GetMainSecurityArea calls GetAllZones again on
                        // each pass of the loop.
                        securityArea.ArmingOrder = this.GetMainSecurityArea().Equals(securityArea) ? 1 : 2;
                    }
                    else
                    {
                        securityArea.ArmingOrder = 0;
                    }

                    repository.Update(securityArea);
                }

                // A single save commits the orders of all areas together.
                repository.SaveChanges("ChangeLogGeneralSettingsChanged", true);
            }
        }
    }
}
