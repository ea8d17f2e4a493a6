/*
 * Builds the output-configuration chapter of the alarm system report for wireless I/O modules.
 * GetReportData sets the header texts and icon, and passes the inherited GetDevicesReports a
 * filter for that model type. The GetChannelDataSource override then turns each enabled output
 * channel into one content block. Left lists the channel name, hardware id and pin. Right lists an
 * if-heading, the selected event groups, the contact-type message and a duration row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class OutputConfigurationService : IoConfigurationServiceBase, IAlarmSystemReportDataService
    {
        /// <summary>
        /// Shared by all instances; ConvertFromAlarmEventGroup uses it to parse a selected-event
        /// string into an AlarmEventGroup value.
        /// </summary>
        private static readonly TypeConverter AlarmEventGroupConverter = TypeDescriptor.GetConverter(typeof(AlarmEventGroup));

        private readonly IChapterFactory chapterFactory;

        public OutputConfigurationService(
                IAlarmComponentService alarmComponentService,
                Selsatia.Sollemex.Core.Contracts.Device.IDevicesCollectionProvider deviceProvider,
                Selsatia.Sollemex.Core.Contracts.Device.IChannelService channelService,
                IChapterFactory chapterFactory,
                IReportValueDataSourceFactory reportValueDataSourceFactory)
            : base(alarmComponentService, deviceProvider, channelService, reportValueDataSourceFactory)
        {
            this.chapterFactory = chapterFactory;
        }

        /// <summary>
        /// Copied into the chapter data source; follows the input chapter's 4.
        /// </summary>
        public int Order => 5;

        public IAlarmSystemChapterDataSource GetReportData()
        {
            return new AlarmSystemChapterDataSource
            {
                Header = this.chapterFactory.CreateText(ReportingResource.InputOutputConfigurationOuput),
                Order = this.Order,
                HeaderImage = Resources.Icons.DynamicReportIcons.SelsatiaIconTilesConfigureIon,
                LeftHeader = ReportingResource.InputOutputHeaderSetting,
                RightHeader = ReportingResource.InputOutputHeaderConfiguration,
                Content = this.GetDevicesReports(model => model is IoModuleWirelessComponentModel).ToList()
            };
        }
#pragma warning disable S3776 // Cognitive Complexity of methods should not be too high
        /// <summary>
        /// Iterator: blocks are yielded lazily, one per enabled channel, in the order
        /// GetChannelsFromModel returns them; disabled channels are skipped.
        /// </summary>
        protected override IEnumerable<IAlarmSystemChapterContentDataSource> GetChannelDataSource(IEntityModel device)
        {
            var iOutputModels = this.GetChannelsFromModel<IOutputChannelModel>(device);
            foreach (var channel in iOutputModels)
            {
                if (!channel.Enabled)
                {
                    continue;
                }

                var chapterContent = new AlarmSystemChapterContentDataSource
                {
                    IsGrey = false,
                    Left =
                    {
                        this.ReportValueDataSourceFactory.Create(channel.EntityName),
                        this.ReportValueDataSourceFactory.Create(string.Empty),
                        this.ReportValueDataSourceFactory.Create(string.Format(ReportingResource.InputOutputHardwareId, this.GetHardwareId(device))),
                        this.ReportValueDataSourceFactory.Create(string.Format(ReportingResource.InputOutputPin, this.GetPinName(channel)))
                    }
                };
                // Right opens with the if-heading, then one unlabelled row per selected event,
                // ordered by GetOutputEventUiSortIndex. An empty selection leaves only the heading
                // before the contact row.
                chapterContent.Right.Add(this.ReportValueDataSourceFactory.Create(ReportingResource.InputOutputIf));

                channel.SelectedEvents
                    .OrderBy(AlarmEventGroupFactory.GetOutputEventUiSortIndex)
                    .Select(selectedEvent => this.ReportValueDataSourceFactory.Create(
                        string.Empty,
                        this.ConvertFromAlarmEventGroup(selectedEvent)))
                    .Foreach(chapterContent.Right.Add);
                // Left gets its closing blank here, while Right still receives the contact row and
                // the duration row. With two selected events, Left ends with 5 rows and Right with
                // 5: heading, two events, contact row and duration row.
                chapterContent.Left.Add(this.ReportValueDataSourceFactory.Create(string.Empty));
                chapterContent.Right.Add(this.ReportValueDataSourceFactory.Create(
                    this.GetContactTypeMessage(device),
                    this.GetContactTypeMessage(channel, device)));
                // When UseDuration is false, this appends null to Right rather than skipping the
                // row.
                chapterContent.Right.Add(this.GetDurationElement(channel));
                yield return chapterContent;
            }
        }
#pragma warning restore S3776 // restore Cognitive Complexity of methods should not be too high.

        /// <summary>
        /// Parses the stored string with the shared converter. When the result is an
        /// AlarmEventGroup, its friendly name is shown; otherwise the raw string is returned
        /// unchanged.
        /// </summary>
        private string ConvertFromAlarmEventGroup(string selectedEvent)
        {
            return !(AlarmEventGroupConverter.ConvertFromString(selectedEvent) is AlarmEventGroup eventGroup)
                    ? selectedEvent
                    : EnumToFriendlyNameReportConverter.Convert(eventGroup);
        }

        /// <summary>
        /// The duration is shown through its ToString form, and null is returned when UseDuration
        /// is false.
        /// </summary>
        private IReportValueDataSource GetDurationElement(IOutputChannelModel output)
        {
            return output.UseDuration ? this.ReportValueDataSourceFactory.Create(ReportingResource.InputOutputActionDuration, output.Duration.ToString()) : null;
        }

        /// <summary>
        /// Chooses the label for the contact row: wireless I/O modules get the text without the
        /// normally-open part, and any other device gets the one with it.
        /// </summary>
        private string GetContactTypeMessage(IEntityModel device)
        {
            return device is IoModuleWirelessComponentModel
                    ? ReportingResource.OutputConfigThenActionWithOutNormallyOpenHeaderText
                    : ReportingResource.OutputConfigThenActionWithNormallyOpenHeaderText;
        }

        /// <summary>
        /// Wireless I/O modules report the changer text whatever their contact type. For other
        /// devices, normally closed maps to the 12 V text, normally opened to the 0 V text and
        /// anything else to an empty string.
        /// </summary>
        private string GetContactTypeMessage(IOutputChannelModel output, IEntityModel device)
        {
            switch (device)
            {
                case IoModuleWirelessComponentModel _:
                    return ReportingResource.InputOutputChanger;
                default:
                    switch (output.OutputContactType)
                    {
                        case IoContactType.NormallyClosed:
                            return ReportingResource.InputOutput12V;
                        case IoContactType.NormallyOpened:
                            return ReportingResource.InputOutput0V;

                        default:
                            return string.Empty;
                    }
            }
        }
    }
}
