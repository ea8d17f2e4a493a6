/*
 * Runs extra steps when an alarm system sub device is created: CanExecute accepts only sub devices
 * whose SystemType is Alarm, and Execute then applies three actions in order against the given
 * repository. A CMS rule is created when the global alarm system settings have SecurityGuard set,
 * the sub device's SystemLanguage is set from the configured SystemLanguages list and updated in
 * the repository, and the settings' UseKnx value is saved for the sub device. The project-model
 * overload only logs and delegates.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
// ReSharper disable RedundantUsingDirective
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Operations;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public class AdditionalCreateDeviceOperationAlarmSystem : IAdditionalCreateDeviceOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AdditionalCreateDeviceOperationAlarmSystem));

        /// <summary>
        /// Last resort when neither the system culture nor the current UI culture matches an entry
        /// in SystemLanguages.
        /// </summary>
        private const string DefaultAlarmSystemLanguage = "en-GB";
        private readonly IRemoteAlarmRuleService ruleService;
        private readonly IAlarmSystemSettingsService systemSettingsService;
        private readonly ICultureInfoHelper languageHelper;
        private readonly IActivateKnxOperation activateKnxOperation;

        public AdditionalCreateDeviceOperationAlarmSystem(IRemoteAlarmRuleService ruleService,
                                                          IAlarmSystemSettingsService systemSettingsService,
                                                          ICultureInfoHelper languageHelper,
                                                          IActivateKnxOperation activateKnxOperation)
        {
            this.ruleService = ruleService;
            this.systemSettingsService = systemSettingsService;
            this.languageHelper = languageHelper;
            this.activateKnxOperation = activateKnxOperation;
        }

        /// <summary>
        /// The decision rests only on the sub device's SystemType; repositoryWithNewItems plays no
        /// part in it.
        /// </summary>
        public bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null)
        {
            return subDeviceModel.SystemType.Equals(SystemTypeEnum.Alarm);
        }

        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
        {
            ExecuteCmsAction(repository, subDeviceModel);
            ExecuteAlarmSystemLanguageAction(repository, subDeviceModel);
            ExecuteKnxAction(repository, subDeviceModel);
        }

        public void Execute(IRepository repository,
                            IPhysicalDeviceModel deviceModel,
                            ISubDeviceModel subDeviceModel,
                            IProjectModel projectModel)
        {
            Log.Debug($"Project model {projectModel.LogicalName} is ignored in this method.");
            Execute(repository, deviceModel, subDeviceModel);
        }

        private void ExecuteKnxAction(IRepository repository, ISubDeviceModel subDeviceModel)
        {
            // Runs only when SystemSettings is an IAlarmSystemSettingsModel; otherwise no KNX
            // value is saved.
            if (systemSettingsService.SystemSettings is IAlarmSystemSettingsModel settingsModel)
            {
                activateKnxOperation.SaveUseKnx(repository, subDeviceModel, settingsModel.UseKnx);
            }
        }

        private void ExecuteCmsAction(IRepository repository, ISubDeviceModel subDeviceModel)
        {
            // Needs both settings of the alarm type and SecurityGuard true; the type pattern also
            // turns a null SystemSettings into no rule.
            if ((systemSettingsService.SystemSettings is IAlarmSystemSettingsModel settings) && settings.SecurityGuard)
            {
                ruleService.CreateCmsRule(repository, subDeviceModel);
            }
        }

        private void ExecuteAlarmSystemLanguageAction(IRepository repository,
                                                      ISubDeviceModel subDeviceModel)
        {
            // Sub devices that do not implement IAlarmSystemSubDeviceModel are left untouched and
            // no repository update is issued.
            if (subDeviceModel is IAlarmSystemSubDeviceModel alarmSubDeviceModel)
            {
                // Overwrites the en-US default set by the AlarmSystemSubDeviceModel constructor.
                alarmSubDeviceModel.SystemLanguage = GetDefaultAlarmSystemLanguage();
                repository.Update(alarmSubDeviceModel);
            }
        }

        private string GetDefaultAlarmSystemLanguage()
        {
            var systemCulture = languageHelper.SystemCulture;

            // Tries the system culture, then the current thread's UI culture, then the constant;
            // ?? moves on only when a lookup returned null.
            return FindMatchingLanguage(systemCulture)
                ?? FindMatchingLanguage(Thread.CurrentThread.CurrentUICulture)
                ?? DefaultAlarmSystemLanguage;
        }

        private string FindMatchingLanguage(CultureInfo checkCulture)
        {
            // The list is read from application settings again on each call.
            var systemLanguages = Settings.Default.SystemLanguages.Cast<string>().ToList();

            // An exact IETF tag match wins; for example culture de-AT returns de-AT if the list
            // holds that entry. The comparison is ordinal and case-sensitive.
            if (systemLanguages.Contains(checkCulture.IetfLanguageTag))
            {
                return checkCulture.IetfLanguageTag;
            }

            // Otherwise the first entry whose part before the first '-' equals the culture's
            // two-letter ISO code is taken, e.g. de-AT against a list of en-GB and de-DE gives
            // de-DE; no match returns null so the caller falls through.
            return systemLanguages.FirstOrDefault(l => l.Split('-')[0].Equals(checkCulture.TwoLetterISOLanguageName));
        }
    }
}
