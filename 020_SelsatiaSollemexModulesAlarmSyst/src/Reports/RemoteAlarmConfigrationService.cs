/*
 * Builds the remote-alarm chapter of the alarm-system report. It locates the alarm physical device
 * and its single alarm sub-device, then turns each remote alarm rule, in priority order, into one
 * content block. The left column holds the rule name, the account number for CMS rules and the
 * priority. The right column holds the triggering events, the targets and, for CMS rules, the
 * alternative targets. GetReportData builds the chapter header and materializes the lazy
 * GetRulesReports sequence, which calls GetTargetDisplayString to append per-target rows to the
 * right-hand list.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Resources.Icons;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Localization;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    /// <summary>
    /// Keeps no state beyond the injected services, so repeated GetReportData calls rebuild the
    /// chapter from the current rules each time.
    /// </summary>
    public class RemoteAlarmConfigrationService : IAlarmSystemReportDataService
    {
        /// <summary>
        /// Dependencies are stored as given without null checks, so a missing service only surfaces
        /// as a NullReferenceException when GetReportData runs.
        /// </summary>
        private readonly IRemoteAlarmRuleService remoteAlarmRuleService;
        private readonly IDevicesCollectionProvider deviceProvider;
        private readonly IChapterFactory chapterFactory;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public RemoteAlarmConfigrationService(IRemoteAlarmRuleService remoteAlarmRuleService,
            IDevicesCollectionProvider deviceProvider, IChapterFactory chapterFactory,
            IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.remoteAlarmRuleService = remoteAlarmRuleService;
            this.deviceProvider = deviceProvider;
            this.chapterFactory = chapterFactory;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        /// <summary>
        /// The fixed value is also copied into the chapter's Order, so the service and its chapter
        /// report the same position.
        /// </summary>
        public int Order
        {
            get { return 3; }
        }


        public IAlarmSystemChapterDataSource GetReportData()
        {
            var chapter =
                new AlarmSystemChapterDataSource
                    {
                        Header = chapterFactory.CreateText(ReportingResource.RemoteAlarmHeader),
                        Order = Order,
                        HeaderImage = DynamicReportIcons.SelsatiaIconTilesRemoteAlarms,
                        LeftHeader = ReportingResource.RemoteAlarmHeaderSetting,
                        RightHeader = ReportingResource.RemoteAlarmHeaderConfiguration
                    };
            // Only an Alarm panel is documented; with no such device the chapter keeps its
            // header but has no content.
            var physicalDevice = deviceProvider.GetPhysicalDeviceBy(dev => dev.SystemType.Equals(SystemTypeEnum.Alarm));
            if (physicalDevice != null)
            {
                // SingleOrDefault yields null when there is no alarm sub-device, leaving the
                // chapter without content. It throws InvalidOperationException if the provider
                // returns more than one.
                var device = deviceProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(physicalDevice, null).SingleOrDefault();
                if (device != null)
                {
                    // GetRulesReports is an iterator, so ToList forces all rule and target lookups
                    // to happen now rather than whenever the report is enumerated later.
                    chapter.Content = GetRulesReports(device).ToList();
                }
            }

            return chapter;
        }

        /// <summary>
        /// Selected events are stored as strings. A string that parses as an AlarmEventGroup is
        /// shown by its friendly name; anything else is returned unchanged, so unknown event
        /// strings still appear in the report.
        /// </summary>
        private string ConvertFromAlarmEventGroup(string selectedEvent)
        {
            AlarmEventGroup? eventSign;
            try
            {
                // Only FormatException is treated as "not an event group". Any other exception
                // from the converter propagates out of GetReportData.
                eventSign = AlarmEventGroupConverter.ConvertFromString(selectedEvent) as AlarmEventGroup?;
            }
            catch (FormatException)
            {
                eventSign = null;
            }
            if (eventSign != null)
            {
                return EnumToFriendlyNameReportConverter.Convert(eventSign.Value);
            }
            return selectedEvent;
        }

        /// <summary>
        /// Shared by all instances and looked up once, since the converter for an enum type does
        /// not depend on the rule being printed.
        /// </summary>
        private static readonly TypeConverter AlarmEventGroupConverter = TypeDescriptor.GetConverter(typeof(AlarmEventGroup));

        private IEnumerable<IAlarmSystemChapterContentDataSource> GetRulesReports(IAlarmSystemSubDeviceModel subDevice)
        {
            // OrderBy is ascending and stable, so lower Priority values come first and rules with
            // equal priority keep the order the service returned them in.
            var remoteRules = remoteAlarmRuleService.GetRules(subDevice).OrderBy(me => me.Priority);
            foreach (var rule in remoteRules)
            {
                // Both target lists are materialized because each is enumerated more than once:
                // for the joined names, for Any() and again in GetTargetDisplayString.
                var targets = remoteAlarmRuleService.GetAssociatedTargets(rule, QualifiedName.AlarmSystemRule2TargetsAssociationCollection).ToList();
                var alternativeTargets = remoteAlarmRuleService.GetAssociatedTargets(rule, QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection).ToList();

                var targetNames = targets.Select(me => EnumToFriendlyNameReportConverter.Convert(me.ReportingType));
                // Alternative targets whose ReportingType is Empty are left out of this text but
                // are still passed to GetTargetDisplayString below. For example, alternatives of
                // types A and Empty give the text "A" while both targets get rows.
                var protocolName = alternativeTargets.Where(target => target.ReportingType != ReportingGroupType.Empty).Select(me => EnumToFriendlyNameReportConverter.Convert(me.ReportingType).ToString()).ToList();

                // The joined primary target names are later passed as the protocol argument for
                // primary targets. Two targets give "A, B"; no targets give an empty string.
                var targetName = string.Join(", ", targetNames);
                var protocol = string.Join(", ", protocolName);

                var chapterContentDataSource = new AlarmSystemChapterContentDataSource { IsGrey = false };
                // Left column order is entity name, account number (CMS rules only), priority, and
                // finally a blank row added just before the block is yielded.
                chapterContentDataSource.Left.Add(reportValueDataSourceFactory.Create(rule.EntityName, 0));
                var accountId = GetAccountId(rule);
                if (accountId != null)
                {
                    chapterContentDataSource.Left.Add(accountId);
                }

                chapterContentDataSource.Left.Add( reportValueDataSourceFactory.Create(string.Format(ReportingResource.RemoteAlarmPriority, rule.Priority), 0));

                // Right column order is the "if" heading, the sorted events, a blank row, the
                // "then" heading and the targets. CMS rules then add a blank row, the
                // alternative-target heading and the alternatives, and every rule ends with a
                // blank row.
                chapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.InputOutputIf, 0));

                // CMS and user rules differ here only in which sort index orders their events; the
                // row format is identical.
                if (rule is IRemoteAlarmCmsRuleModel)
                {
                    rule.SelectedEvents.OrderBy(AlarmEventGroupFactory.GetCmsRuleEventUiSortIndex).Select(
                        selectedEvent =>
                        reportValueDataSourceFactory.Create(String.Empty, ConvertFromAlarmEventGroup(selectedEvent), 0))
                        .Foreach(chapterContentDataSource.Right.Add);
                }
                else
                {
                    rule.SelectedEvents.OrderBy(AlarmEventGroupFactory.GetUserRuleEventUiSortIndex).Select(
                        selectedEvent =>
                        reportValueDataSourceFactory.Create(String.Empty, ConvertFromAlarmEventGroup(selectedEvent), 0))
                        .Foreach(chapterContentDataSource.Right.Add);
                }

                chapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(String.Empty, 0));

                chapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmThen, 0));
                GetTargetDisplayString(chapterContentDataSource.Right, targets, rule, targetName);
                if (rule is IRemoteAlarmCmsRuleModel)
                {
                    chapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(String.Empty, 0));
                    chapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmAlternativeTarget, 0));
                    // Without alternative targets the heading above is still written, just with no
                    // rows under it.
                    if (alternativeTargets.Any())
                    {
                        GetTargetDisplayString(chapterContentDataSource.Right, alternativeTargets, rule, protocol);
                    }
                }
               

                // The trailing blank rows in both columns separate this rule's block from the next
                // one.
                chapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(String.Empty, 0));

                
                chapterContentDataSource.Left.Add(reportValueDataSourceFactory.Create(String.Empty, 0));
                // Each block is produced only when the caller enumerates, so the service calls for
                // a rule run at that moment.
                yield return chapterContentDataSource;
            }
        }



        /// <summary>
        /// Returns nothing and only appends rows to dataSources. Each target is tested against
        /// every target interface independently rather than with else-if, so a target implementing
        /// several of them gets rows for each. The protocol text is supplied by the caller.
        /// </summary>
        private void GetTargetDisplayString(IList<IReportValueDataSource> dataSources, IEnumerable<IRemoteAlarmRuleTargetModel> targets, IRemoteAlarmRuleModelBase rule, string protocol)
        {
            foreach (var target in targets)
            {
                var sms = target as IRemoteAlarmRuleTargetSmsModel;
                if (sms != null)
                {
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmSendSMS, sms.PhoneNumber, 1));
                }

                var voice = target as IRemoteAlarmRuleTargetVoiceModel;
                if (voice != null)
                {
                    
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmVoiceCall, voice.PhoneNumber, 1));

                    // The alternative phone row appears only when the alternative number is
                    // switched on; otherwise the number is not printed at all.
                    if (voice.AlternativPhoneActive)
                    {
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmAlternativVoiceCall, voice.AlternativPhoneNumber, 1));
                    }
                    // The acknowledge flag is rendered through GetReportingValue as the enabled or
                    // disabled text rather than as a raw boolean.
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmAcknowlegeRequired, GetReportingValue(voice.AcknowlegeRequired), 1));

                }

                
                var gsm = target as IRemoteAlarmRuleTargetGsmModel;
                if (gsm != null)
                {
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteConfigurationType, ReportingResource.RemoteAlarmGSM, 1));
                    // For GSM targets the protocol row is added only for CMS rules via
                    // AddProtocol, whereas the IP and PSTN branches below always add it.
                    AddProtocol(rule, protocol, dataSources);

                    // Address and port rows pass ReportingResource.NotConfigured to the factory
                    // together with the value, unlike the SMS and voice phone rows above.
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmIPaddress, gsm.IpAddress, ReportingResource.NotConfigured, 1));
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmPort, gsm.Port, ReportingResource.NotConfigured, 1));
                    if (gsm.AlternativeIpAddressActive)
                    {
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmAlternativeIPaddress, gsm.AlternativeIpAddress, ReportingResource.NotConfigured, 1));
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmAlternativePort, gsm.AlternativePort, ReportingResource.NotConfigured, 1));
                    }

                    // The key row is added only when the key is marked active.
                    if (gsm.CrypticalKeyActive)
                    {
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmCrypticalKey, gsm.CrypticalKey, ReportingResource.NotConfigured, 1));
                    }
                    
                    var routineCallInterval = EnumToFriendlyNameReportConverter.Convert(gsm.RoutineCallInterval);
                    // The text is the friendly interval name, a space, and the at-time suffix. For
                    // intervals without a suffix, AddRoutineCallTimeSource returns null, which
                    // concatenates as empty and leaves a trailing space. For example, Every24Hours
                    // at 02:30 yields the interval name followed by the formatted time text.
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmRoutineCallToCMS, routineCallInterval + " " + AddRoutineCallTimeSource(gsm.RoutineCallInterval, gsm.RoutineCallTime), 1));
                }

                

                var ip = target as IRemoteAlarmRuleTargetIpModel;
                if (ip != null)
                {
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteConfigurationType, ReportingResource.RemoteAlarmIP, 1));
                    // The same joined protocol text is used here regardless of rule type.
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmProtocol, protocol, 1));


                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmIPaddress, ip.IpAddress, ReportingResource.NotConfigured, 1));
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmPort, ip.Port, ReportingResource.NotConfigured, 1));
                    if (ip.AlternativeIpAddressActive)
                    {
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmAlternativeIPaddress, ip.AlternativeIpAddress, ReportingResource.NotConfigured, 1));
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmAlternativePort, ip.AlternativePort, ReportingResource.NotConfigured, 1));
                    }
                   
                    
                    if (ip.CrypticalKeyActive)
                    {
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmCrypticalKey, ip.CrypticalKey, ReportingResource.NotConfigured, 1));
                    }
                    var routineCallInterval = EnumToFriendlyNameReportConverter.Convert(ip.RoutineCallInterval);
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmRoutineCallToCMS, routineCallInterval + " " + AddRoutineCallTimeSource(ip.RoutineCallInterval, ip.RoutineCallTime), 1));
                }

                var pstn = target as IRemoteAlarmRuleTargetPstnModel;
                if (pstn != null)
                {
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteConfigurationType, ReportingResource.RemoteAlarmPSTN, 1));

                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmProtocol, protocol,1));
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmPhoneNumber, pstn.PhoneNumber, ReportingResource.NotConfigured, 1));
                    if (pstn.AlternativePhoneNumberActive)
                    {
                        dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmCAlternativePhoneNumber, pstn.AlternativePhoneNumber, ReportingResource.NotConfigured, 1));
                    }

                    var routineCallInterval = EnumToFriendlyNameReportConverter.Convert(pstn.RoutineCallInterval);
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmRoutineCallToCMS, routineCallInterval + " " + AddRoutineCallTimeSource(pstn.RoutineCallInterval, pstn.RoutineCallTime), 1));
                }

                // A no-alternative target adds a single marker row and nothing else.
                if (target is IRemoteAlarmRuleTargetNoAlternativeModel)
                {
                    dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmNoAlternative, 1));
                }
            }
        }

        /// <summary>
        /// Writes the protocol row only for CMS rules; for other rule types it adds nothing.
        /// </summary>
        private void AddProtocol(IRemoteAlarmRuleModelBase rule, string protocoll, IList<IReportValueDataSource> dataSources)
        {
            if (rule is IRemoteAlarmCmsRuleModel)
            {
                dataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.RemoteAlarmProtocol, protocoll, 1));
            }
        }

        /// <summary>
        /// Returns the "at time" suffix only for Every24Hours and Every3Days, the intervals that
        /// have a fixed time of day; for example Every24Hours with 02:30 is formatted through
        /// RemoteAlarmAtTimeSpan.
        /// </summary>
        private string AddRoutineCallTimeSource(RoutineCallIntervalType routineCallInterval, TimeSpan routineCallTime)
        {
            // The set of intervals with a time of day is rebuilt on each call and checked with
            // Contains. Any interval outside these two gets no suffix.
            var routineIntervalTypes = new List<RoutineCallIntervalType>
                               {
                                   RoutineCallIntervalType.Every24Hours, RoutineCallIntervalType.Every3Days,
                               };
            if (routineIntervalTypes.Contains(routineCallInterval))
            {
                // The TimeSpan is turned into a DateTime first so it can be rendered with the
                // shared time-string formatting.
                var time = DateTimeSpanConverter.ConvertToDateTime(routineCallTime).ToTimeString();
                return SafeString.Format(ReportingResource.RemoteAlarmAtTimeSpan, time);
            }
            return null;
        }

     

        /// <summary>
        /// Returns null for non-CMS rules, which the caller checks so that no empty account row is
        /// added.
        /// </summary>
        private IReportValueDataSource GetAccountId(IRemoteAlarmRuleModelBase rule)
        {
            if (rule is IRemoteAlarmCmsRuleModel accountId)
            {
                return reportValueDataSourceFactory.Create(string.Format(ReportingResource.RemoteAlarmAccountNumber, accountId.AccountNumber), 0);
            }
            return null;
        }

        /// <summary>
        /// Maps the flag to the localized disabled or enabled text; false gives
        /// ReportValueDisabled.
        /// </summary>
        private string GetReportingValue(bool value)
        {
            if (!value)
            {
                return ReportingResource.ReportValueDisabled;
            }

            return ReportingResource.ReportValueEnabled;
        }
    }
}
