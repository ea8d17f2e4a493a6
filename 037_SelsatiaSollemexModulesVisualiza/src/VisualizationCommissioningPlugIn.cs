/*
 * Keeps user-to-function links consistent for security-area functions while a project is
 * commissioned. Data generation applies only when some device carries a sub-device of the Visu
 * application type. For each security-area function, the zone is resolved first from its first
 * associated channel and otherwise from its location. Each user is then linked to or unlinked from
 * that function according to eligibility and zone access. All changes are written through the
 * repository passed to the generation call.
 */
namespace Selsatia.Sollemex.Modules.Visualization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.User.Model;
    using Selsatia.Sollemex.Core.Contracts.User.Service;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Types;

    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Commissioning.ICommissioningPlugIn" />
    public class VisualizationCommissioningPlugIn : ICommissioningPlugIn
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IFunctionService functionService;
        private readonly IUserService userService;
        private readonly IZoneService zoneService;
        private readonly IChannel2ZoneMateProvider channel2ZoneMateProvider;

        public VisualizationCommissioningPlugIn(IDevicesCollectionProvider allDevicesCollectionProvider, IFunctionService functionService, IUserService userService, IZoneService zoneService, IChannel2ZoneMateProvider channel2ZoneMateProvider)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.functionService = functionService;
            this.userService = userService;
            this.zoneService = zoneService;
            this.channel2ZoneMateProvider = channel2ZoneMateProvider;
        }

        /// <summary>
        /// The device argument is ignored, so the answer is the same for every device in the
        /// project.
        /// </summary>
        public bool CanGenerateData(IPhysicalDeviceModel device)
        {
            return ProjectHasVisuDevice();
        }

        /// <summary>
        /// The result always holds an empty list, so no per-item outcomes are reported to the
        /// caller.
        /// </summary>
        public GenerationResult GenerateData(IPhysicalDeviceModel device, IRepository repository)
        {
            CombineUserWithSecurityAreaFunctions(repository);

            return new GenerationResult(new List<Tuple<string, bool>>());
        }

        /// <summary>
        /// Every user is visited for every function, so an existing link to an ineligible user is
        /// removed rather than merely left alone.
        /// </summary>
        private void CombineUserWithSecurityAreaFunctions(IRepository repository)
        {
            GetSecurityAreaFunctions().ForEach(function =>
            {
                var zone = GetFunctionsZone(function);

                // Without a resolvable zone nobody can qualify, so all user links of the function
                // are dropped at once.
                if (zone != null)
                {
                    GetUsers().ForEach(user =>
                    {
                        // Both conditions must hold for a link. For example, an eligible user
                        // whose zones do not include this zone is unlinked.
                        if (IsPotentialAppUser(user) && UserHasAccessToZone(user, zone))
                            EnsureAssociationBetweenUserAndFunction(function, user, repository);
                        else
                            EnsureNoAssociationBetweenUserAndFunction(function, user, repository);
                    });
                }
                else
                    EnsureNoAssociationBetweenUserAndFunction(function, repository);
            });
        }

        /// <summary>
        /// Zones are matched by Id equality, not by reference, so distinct model instances of the
        /// same zone still count as a match.
        /// </summary>
        private bool UserHasAccessToZone(IUserModel user, IZoneModel zoneModel)
        {
            return zoneService.GetAssociatedZones(user).Any(associatedZone => associatedZone.Id.Equals(zoneModel.Id));
        }

        private void EnsureNoAssociationBetweenUserAndFunction(IFunctionModel function, IRepository repository)
        {
            functionService.DeleteAssociationToUsers(function, repository);
        }

        private void EnsureNoAssociationBetweenUserAndFunction(IFunctionModel function, IUserModel user, IRepository repository)
        {
            functionService.DeleteAssociationToUser(function, user, repository);
        }

        private void EnsureAssociationBetweenUserAndFunction(IFunctionModel function, IUserModel user, IRepository repository)
        {
            functionService.CreateAssociationToUser(function, user, repository);
        }

        /// <summary>
        /// Installers, users with time-restricted access and users in the Intercom role are never
        /// linked, whatever their zone access.
        /// </summary>
        private bool IsPotentialAppUser(IUserModel user)
        {
            return !user.IsUserInstaller &&
                   !user.TimeRestrictedAccessActive &&
                   !IsUserRole(user, UserRole.Intercom);
        }

        private bool IsUserRole(IUserModel user, UserRole userRole)
        {
            return userService.IsAssociated(user, userRole);
        }

        private IEnumerable<IUserModel> GetUsers()
        {
            return userService.Users;
        }

        private IZoneModel GetFunctionsZone(IFunctionModel function)
        {
            // The location lookup runs only when the channel route yields null, either because
            // there is no channel or because the channel has no mate.
            return GetZoneFromAssociatedChannel(function) ?? GetZoneFromItsLocation(function);
        }

        private IZoneModel GetZoneFromAssociatedChannel(IFunctionModel function)
        {
            // Only the first associated channel is considered, and any others are ignored.
            var channel = functionService.GetAssociatedChannels(function).FirstOrDefault();
            if (channel == null) return null;

            return channel2ZoneMateProvider.GetMate(channel);
        }

        private IZoneModel GetZoneFromItsLocation(IFunctionModel function)
        {
            // Unlike the channel route, this route filters for the SecurityArea subtype and takes
            // the first match.
            return zoneService.GetAssociatedZonesByItsLocation<IZoneModel>(function).FirstOrDefault(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea);
        }

        private IEnumerable<IFunctionModel> GetSecurityAreaFunctions()
        {
            return functionService.GetFunctions().Where(functionService.IsSecurityAreaFunction);
        }

        private bool ProjectHasVisuDevice()
        {
            // This is true as soon as one sub-device of any physical device lists Visu among its
            // application types.
            return allDevicesCollectionProvider.GetAllPhysicalDevices().Any(device =>
                   allDevicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device, null).Any(subDevice => subDevice.ApplicationTypes.Contains(ApplicationType.Visu)));
        }
    }
}
