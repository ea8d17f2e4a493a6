/*
 * Decides whether a package device may be placed at a location. Devices of any system type other
 * than Alarm always pass. An Alarm device passes only when the location's first associated
 * security area is the project's main security area, compared by Id. Results are created through
 * the injected restriction-result factory.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Resources;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    public class DeviceSecurityAreaRestriction : IDeviceRestriction
    {
        private readonly ISecurityAreaService securityAreaService;
        private IRestrictionResultFactory restrictionResult;

        public DeviceSecurityAreaRestriction(ISecurityAreaService securityAreaService, IRestrictionResultFactory restrictionResult)
        {
            this.restrictionResult = restrictionResult;
            this.securityAreaService = securityAreaService;
        }

        /// <summary>
        /// Example: an alarm device dropped into a room whose first associated area has a different
        /// Id from the main area is rejected. A room with no security area at all is also rejected,
        /// because a null locSecurityArea takes the same invalid branch.
        /// </summary>
        public IRestrictionResult Validate(IPackageDeviceModel device, ILocationModel location)
        {
            if (device.SystemType.Equals(SystemTypeEnum.Alarm))
            {
                var targetSecurityArea = securityAreaService.GetMainSecurityArea();
                // Only the first associated zone is examined, so for a location in several
                // security areas the service's ordering decides the outcome.
                var locSecurityArea = securityAreaService.GetAssociatedZones<ISecurityAreaModel>(location).FirstOrDefault();
                if (locSecurityArea == null || !targetSecurityArea.Id.Equals(locSecurityArea.Id))
                {
                    // The message fills the MustBePlacedIn format with the alarm-system and
                    // main-security-area resource names.
                    return restrictionResult.CreateInvalidRestrictionResult(string.Format(Resources.Resources.MustBePlacedIn, Resources.Resources.AlarmSystem,
                        Resources.Resources.MainSecurityArea));
                }
            }
            return restrictionResult.CreateValidRestrictionResult();
        }
    }
}
