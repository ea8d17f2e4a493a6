/*
 * Turns on or off the security guard feature of the alarm system. It does this by managing one
 * user in the SecurityGuard role and a CMS-type remote alarm rule on the alarm system sub device.
 * Enabling finds or creates that user, locks it against edits and deletion, and adds a CMS rule
 * only if none exists yet. Disabling deletes the user and the first CMS rule it finds. Each call
 * reads the current user and rules afresh from the injected services, so calling either method
 * again adds no duplicate user or rule.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Operations;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public class SecurityGuardOperations : ISecurityGuardOperations
    {
        private readonly IUserService userService;
        private readonly IRemoteAlarmRuleService remoteAlarmRuleService;
        private readonly IAlarmSystemSettingsService alarmSystemSettingsService;
        private readonly IZoneService zoneService;

        public SecurityGuardOperations(
            IUserService userService,
            IRemoteAlarmRuleService remoteAlarmRuleService,
            IAlarmSystemSettingsService alarmSystemSettingsService,
            IZoneService zoneService)
        {
            this.userService = userService;
            this.remoteAlarmRuleService = remoteAlarmRuleService;
            this.alarmSystemSettingsService = alarmSystemSettingsService;
            this.zoneService = zoneService;
        }

        /// <summary>
        /// Enables the security guard and adds all necessary configuration
        /// to the configuration service for a new user.
        /// </summary>
        public void EnableSecurityGuard(IRepository repository)
        {
            // A new user is created only when the role has no user yet. An existing guard is
            // locked and saved again on each call.
            IUserModel securityGuard = this.GetSecurityGuard()
                ?? this.CreateSecurityGuard(repository);

            // If no user comes back, the lock step is skipped, but the CMS rule is still handled.
            if (securityGuard != null)
            {
                securityGuard.IsDeletable = false;
                securityGuard.IsEditable = false;
                repository.Update(securityGuard);
            }

            var device = this.alarmSystemSettingsService.GetSubDevice();

            if (device != null)
            {
                var rules = this.remoteAlarmRuleService.GetRules(device);

                // This check keeps repeated enabling from adding a second CMS rule.
                if (!rules.Any(r => r.RemoteAlarmRuleType.Equals(RemoteAlarmRuleTypeEnum.Cms)))
                {
                    this.remoteAlarmRuleService.CreateCmsRule(repository, device);
                }
            }
            else
            {
                // A missing alarm sub device is only logged. The user changes above still stand.
                Log.Info("There was no alarm system device to activate remote alarm cms rule.");
            }
        }

        /// <summary>
        /// Disables the security guard and deletes the configuration service
        /// configuration entry for the security guard.
        /// </summary>
        public void DeleteSecurityGuard(IRepository repository)
        {
            var user = this.GetSecurityGuard();

            if (user != null)
            {
                // If there is no guard user, nothing is deleted, and the rule step still runs.
                this.userService.UserDelete(user, repository);
            }

            var device = this.alarmSystemSettingsService.GetSubDevice();

            if (device != null)
            {
                var rules = this.remoteAlarmRuleService.GetRules(device);
                // Only the first CMS rule is removed. The full rule list is passed along with it
                // to DeleteRule.
                var cmsRule = rules?.FirstOrDefault(
                    r => r.RemoteAlarmRuleType.Equals(RemoteAlarmRuleTypeEnum.Cms));

                if (cmsRule != null)
                {
                    this.remoteAlarmRuleService.DeleteRule(cmsRule, rules);
                }
            }
            else
            {
                Log.Info("There was no alarm system device to deactivate remote alarm cms rule.");
            }
        }

        private IUserModel GetSecurityGuard()
        {
            // If several users have the SecurityGuard role, only the first one is treated as the
            // guard.
            return userService.GetByGroup(UserRole.SecurityGuard).FirstOrDefault();
        }

        private IUserModel CreateSecurityGuard(IRepository repository)
        {
            // Creates the user with the default name from the resources and a null fourth
            // argument. Every security area zone is passed in as a zone for the user.
            return userService.CreateUser(
               repository,
               UserRole.SecurityGuard,
               Resources.SecurityGuardDefaultName,
               null,
               zoneService.GetAllZones<ISecurityAreaModel>().Cast<IZoneModel>().ToArray());
        }

        #region Logging
        /// <summary>
        /// Logger for the info messages written when no alarm sub device exists.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AlarmSystemSettingsViewModel));
        #endregion
    }
}
