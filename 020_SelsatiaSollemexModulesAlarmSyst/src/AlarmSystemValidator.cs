/*
 * Checks the current project's alarm system setup and collects the findings in the observable
 * Messages collection. Validate clears the old messages, then looks for the first physical device
 * of the Inbus system type. Only if one exists does it run the user, hardware-id and security-area
 * checks against that device's Inbus alarm subdevice. Each check returns pass or fail and adds a
 * localized ValidationMessage. The message carries navigation requests that lead either to the
 * user list or to the alarm devices view. Every change to Messages goes through Dispatch.Action at
 * normal dispatcher priority.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

// ReSharper disable once CheckNamespace

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public class AlarmSystemValidator : IValidator
    {
        /// <summary>
        /// Source tags stored in each message; user-related findings and component findings also
        /// get different navigation targets.
        /// </summary>
        private const string ErrorSourceUser = "UserManagment";
        private const string ErrorSourceComponent = "AlarmComponent";

        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly Func<IUserService> userServiceCreator;
        private readonly IAllDevicesCollectionProvider devicesCollectionProvider;
        private readonly IComponentService componentService;
        private readonly IChannelService channelService;
        private readonly ISecurityAreaService securityAreaService;

        public AlarmSystemValidator(ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator, Func<IUserService> userServiceCreator, IAllDevicesCollectionProvider devicesCollectionProvider, IComponentService componentService, IChannelService channelService, ISecurityAreaService securityAreaService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;
            this.userServiceCreator = userServiceCreator;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.componentService = componentService;
            this.channelService = channelService;
            this.securityAreaService = securityAreaService;

            // Created once and only cleared or added to afterwards, so bindings to this instance
            // stay valid across runs.
            Messages = new ObservableCollection<ValidationMessage>();
        }

        public ObservableCollection<ValidationMessage> Messages { get; private set; }

        /// <summary>
        /// Returns true when no Inbus device exists, since no check runs in that case. The checks
        /// are combined with non-short-circuit &amp;=, so every check runs and adds its messages
        /// even after an earlier one fails.
        /// </summary>
        public bool Validate()
        {
            var success = true;

            Dispatch.Action(() => Messages.Clear(), DispatcherPriority.Normal, true);

            var physicalDevice = devicesCollectionProvider.GetAllPhysicalDevices().FirstOrDefault(dev => dev.SystemType.Equals(SystemTypeEnum.Inbus));

            if (physicalDevice != null)
            {
                // Single needs exactly one Inbus alarm subdevice; none or several throw
                // InvalidOperationException.
                var subDevice = devicesCollectionProvider.GetSubDevices<IAlarmSystemDeviceModel>(physicalDevice).Single(d => d.SystemType.Equals(SystemTypeEnum.Inbus));

                // validate user
                success &= CheckInstaller();
                success &= CheckAdministrator();
                success &= CheckMaxSupportedUserCount();
                success &= CheckEmptyPins();
                success &= CheckUniquePins();

                // validate component hardwareIds
                success &= CheckHardwareIds(subDevice);
                
                // validate device hardwareIds
                success &= CheckDeviceHardwareIds(subDevice);

                // validate user security area associations
                success &= CheckUserSecurityAreaAssociations();
            }

            return success;
        }

        private bool CheckMaxSupportedUserCount()
        {
            // The limit of 64 is inclusive and counts all users, visible or not; 64 users pass, 65
            // add a warning.
            var success = userServiceCreator().Users.Count <= 64;
            if (!success)
            {
                AddUserMessage(ErrorSourceUser, ErrorLevel.Warning, Properties.Resources.MaximumAmountOfAlarmSystemUsersExceeded);
            }

            return success;
        }

        private bool CheckAdministrator()
        {
            // A single user in the Administrator group is enough to pass.
            if (!userServiceCreator().GetByGroup(UserRole.Administrator).Any())
            {
                AddUserMessage(ErrorSourceUser, ErrorLevel.Warning, Properties.Resources.AdministratorMissing);
                return false;
            }

            return true;
        }

        private bool CheckInstaller()
        {
            if (!userServiceCreator().GetByGroup(UserRole.Installer).Any())
            {
                AddUserMessage(ErrorSourceUser, ErrorLevel.Warning, Properties.Resources.InstallerMissing);
                return false;
            }

            return true;
        }

        private bool CheckEmptyPins()
        {
            // Only visible users tied to the Installer role must have a PIN; one null or empty PIN
            // among them gives one warning.
            var whichMustHavePin = userServiceCreator().Users.Where(user => user.IsVisible && userServiceCreator().IsAssociated(user, UserRole.Installer));

            if (!whichMustHavePin.Any(user => string.IsNullOrEmpty(user.PinCode)))
            {
                return true;
            }

            AddUserMessage(ErrorSourceUser, ErrorLevel.Warning, Properties.Resources.MissingPins);
            return false;
        }

        private bool CheckUniquePins()
        {
            // Two entries clash when they are different users with the same non-null PIN. Users
            // with "1234" and "1234" clash, "1234" and null do not, and two empty strings do
            // clash.
            Func<IUserModel, IUserModel, bool> uniqueValidation = (current, user) => !current.Equals(user) && current.PinCode != null && current.PinCode.Equals(user.PinCode);

            var whichMustHavePin = userServiceCreator().Users.Where(user => user.IsVisible && userServiceCreator().IsAssociated(user, UserRole.Installer));
            // Materialized once, so the nested pairwise scan below, which takes n² comparisons,
            // does not re-run the user query.
            var withPin = whichMustHavePin as IUserModel[] ?? whichMustHavePin.ToArray();
            if (!withPin.Any(user => withPin.Any(current => uniqueValidation(current, user))))
            {
                return true;
            }

            AddUserMessage(ErrorSourceUser, ErrorLevel.Warning, Properties.Resources.NotUniquePins);
            return false;
        }

        private bool CheckHardwareIds(IDeviceModel subDevice)
        {
            bool err = false;

            // A null component list counts as a pass. Each component without a hardware id adds
            // its own Error message, so three missing ids give three messages.
            var components = componentService.GetComponents(subDevice);
            if (components != null)
            {
                foreach (var component in components.Where(comp => string.IsNullOrEmpty(comp.HardwareId)))
                {
                    AddComponentMessage(ErrorSourceComponent, ErrorLevel.Error, string.Format(Properties.Resources.HardwareIdIsMissing, component.EntityName));
                    err = true;
                }
            }

            return !err;
        }

        private bool CheckDeviceHardwareIds(IAlarmSystemDeviceModel subDevice)
        {
            bool err = false;
            // The subdevice itself must have a hardware id; null and empty are both rejected.
            if (string.IsNullOrEmpty(subDevice.HardwareId))
            {
                AddComponentMessage(ErrorSourceComponent, ErrorLevel.Error, string.Format(Properties.Resources.DeviceHardwareIdIsMissing, subDevice.EntityName));
                err = true;
            }

            return !err;
        }

        private bool CheckUserSecurityAreaAssociations()
        {
            IUserService userService = userServiceCreator();
            // Only zones of the Igr subtype count as security areas for this check.
            var zones = securityAreaService.GetAllZones<ISecurityAreaModel>().Where(zone => zone.SubType == TypedElementSubTypeEnum.Igr);
            // A visible user fails when no Igr zone is linked to them. If there are no Igr zones
            // at all, All is true for everyone, so every visible user is flagged. ToArray makes
            // the message loop and the final count share one evaluation.
            var usersWithoutSecurityArea = userService.Users.Where(user => user.IsVisible && zones.All(zone => !userService.IsAssociated(user, zone))).ToArray();
            foreach (var user in usersWithoutSecurityArea)
            {
                AddUserMessage(ErrorSourceUser, ErrorLevel.Error, string.Format(Properties.Resources.NoAssignedSecurityArea, user.EntityName));
            }

            return usersWithoutSecurityArea.Length == 0;
        }

        private void AddUserMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning)
        {
            AddMessage(errorSource, errorLevel, localizedWarning, CreateNavigationRequestToUserManagment);
        }

        private void AddComponentMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning)
        {
            AddMessage(errorSource, errorLevel, localizedWarning, CreateNavigationRequestToAlarmDevices);
        }

        private void AddMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning, Func<IEnumerable<INavigationRequest>> createNavigationRequest)
        {
            // The navigation factory runs inside the dispatched action, so each message gets its
            // own new list of requests.
            Dispatch.Action(() => Messages.Add(new ValidationMessage(errorSource, errorLevel, localizedWarning, createNavigationRequest())), DispatcherPriority.Normal, true);
        }

        private IEnumerable<INavigationRequest> CreateNavigationRequestToUserManagment()
        {
            var requests = CreateNavigationSteps();

            var breadCrumbDictionary = new Dictionary<string, string>
            {
                { "context", "alarm" },
                { "breadcrumbname", Resources.Resources.User }
            };

            // The final step goes to the user list in the alarm context, after the project and
            // alarm container steps.
            requests.Add(navigationRequestCreator.CreateNavigationRequest("UserListView", "MiddleRegion", null, breadCrumbDictionary, false));
            return requests;
        }

        private IEnumerable<INavigationRequest> CreateNavigationRequestToAlarmDevices()
        {
            var requests = CreateNavigationSteps();

            // The final step opens the KNX container in the alarm context, with the alarm module
            // tile name as breadcrumb.
            requests.Add(navigationRequestCreator.CreateNavigationRequest("KnxContainer", "MiddleRegion", null,
                new Dictionary<string, string>
                {
                    { "context", "alarm" },
                    { "breadcrumbname", Resources.Resources.AlarmModuleKnxTileName }
                },
                false));

            return requests;
        }

        /// <summary>
        /// Returns a mutable list so callers can add the final target. The order matters: first the
        /// opened project with the current project id, then the alarm system container, both in the
        /// MiddleRegion.
        /// </summary>
        private List<INavigationRequest> CreateNavigationSteps()
        {
            var requests = new List<INavigationRequest>();

            IIdObject currentProjectId = currentProjectProvider.GetCurrentProjectId();
            requests.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", currentProjectId, null, false));
            requests.Add(navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion", null, null, false));
            return requests;
        }
    }
}
