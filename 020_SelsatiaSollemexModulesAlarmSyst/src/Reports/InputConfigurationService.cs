/*
 * Builds the input-configuration chapter of the alarm system report. GetReportData sets the header
 * texts and icon, and passes the inherited GetDevicesReports a filter that keeps wireless I/O
 * modules and wireless technical contacts. The GetChannelDataSource override turns each enabled
 * input channel into one content block. Left names the channel, hardware id and pin, while Right
 * shows the contact type and the event it raises. CreateMoreSettings adds burglar-only rows, and
 * each column closes with one blank row.
 */
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class InputConfigurationService : IoConfigurationServiceBase, IAlarmSystemReportDataService
    {
        /// <summary>
        /// Produces the chapter header text; set by the constructor and used only in GetReportData.
        /// </summary>
        private readonly IChapterFactory chapterFactory;

        public InputConfigurationService(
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
        /// Copied into the chapter data source; the output chapter uses 5.
        /// </summary>
        public int Order => 4;

        public IAlarmSystemChapterDataSource GetReportData()
        {
            // Content is materialized with ToList, so every device and channel block is built
            // during this call rather than later, when the report reads them.
            return new AlarmSystemChapterDataSource
            {
                Header = this.chapterFactory.CreateText(ReportingResource.InputOutputConfigurationInput),
                Order = this.Order,
                HeaderImage = Resources.Icons.DynamicReportIcons.SelsatiaIconTilesConfigureIon,
                LeftHeader = ReportingResource.InputOutputHeaderSetting,
                RightHeader = ReportingResource.InputOutputHeaderConfiguration,
                Content = this.GetDevicesReports(model => model is IoModuleWirelessComponentModel || model is TechnicalContactWirelessComponentModel).ToList()
            };
        }

        protected override IEnumerable<IAlarmSystemChapterContentDataSource> GetChannelDataSource(IEntityModel device)
        {
            var iInputModels = this.GetChannelsFromModel<IInputChannelModel>(device);
            foreach (var channel in iInputModels)
            {
                // Only the first selected event is reported, and with none selected the event text
                // stays empty. For example, if SelectedEvents starts with the burglar event's
                // unique name, AlarmEventFactory resolves it and the friendly form of that event
                // is shown.
                var friendlyEventName = string.Empty;
                if (channel.SelectedEvents.Any())
                {
                    AlarmEvent alarmEvent = AlarmEventFactory.GetEventByUniqueName(channel.SelectedEvents.FirstOrDefault());
                    friendlyEventName = EnumToFriendlyNameReportConverter.Convert(alarmEvent);
                }

                // Disabled channels yield no block, so a device whose inputs are all disabled adds
                // no content.
                if (!channel.Enabled)
                {
                    continue;
                }

                // Left gets four rows: channel name, a blank spacer, the formatted hardware id and
                // the pin. Right starts with the contact type label and the contact message paired
                // with the event name.
                var chapterContent = new AlarmSystemChapterContentDataSource
                {
                    IsGrey = false,
                    Left =
                    {
                        this.ReportValueDataSourceFactory.Create(channel.EntityName),
                        this.ReportValueDataSourceFactory.Create(string.Empty),
                        this.ReportValueDataSourceFactory.Create(string.Format(ReportingResource.InputOutputHardwareId, this.GetHardwareId(device))),
                        this.ReportValueDataSourceFactory.Create(string.Format(ReportingResource.InputOutputPin, this.GetPinName(channel)))
                    },
                    Right =
                    {
                        this.ReportValueDataSourceFactory.Create(ReportingResource.InputOutputLogicalNameConnectedInput, this.GetContactTypeName(channel)),
                        this.ReportValueDataSourceFactory.Create(this.GetContactTypeMessage(channel), friendlyEventName)
                    }
                };
                this.CreateMoreSettings(channel, chapterContent);
                // One blank row is appended to each column last, after any burglar rows, so every
                // block ends with a spacer on both sides.
                chapterContent.Left.Add(this.ReportValueDataSourceFactory.Create(string.Empty));
                chapterContent.Right.Add(this.ReportValueDataSourceFactory.Create(string.Empty));
                yield return chapterContent;
            }
        }

        /// <summary>
        /// Adds rows only when the first selected event equals AlarmEvent.Burglar's unique name; a
        /// null first entry or any other event adds nothing. In that branch it lists whether the
        /// device is active when armed or armed-stay. It then adds one row each for the entry-door
        /// and chime flags when they are set.
        /// </summary>
        private void CreateMoreSettings(IInputChannelModel input, AlarmSystemChapterContentDataSource dataSource)
        {
            var firstOrDefault = input.SelectedEvents.FirstOrDefault();
            if (firstOrDefault != null && firstOrDefault == AlarmEventFactory.GetUniqueName(AlarmEvent.Burglar))
            {
                dataSource.Right.Add(this.ReportValueDataSourceFactory.Create(ReportingResource.InputOutputDeviceIsActiveWhen, this.GetDeviceActiveWhen(input)));
                if (input.EntryDoorDevice)
                {
                    dataSource.Right.Add(this.ReportValueDataSourceFactory.Create(ReportingResource.InputOutputDeviceIsAnDoorEntryDevice));
                }

                if (input.IsChimed)
                {
                    dataSource.Right.Add(this.ReportValueDataSourceFactory.Create(ReportingResource.InputOutputDeviceTriggersChimeFunction));
                }
            }
        }

        private string GetDeviceActiveWhen(IInputChannelModel input)
        {
            return input.StayArmed
                    ? ReportingResource.InputOutputArmedStay
                    : ReportingResource.InputOutputArmed;
        }

        /// <summary>
        /// Normally closed maps to the NC label and normally opened to the NO label; any other
        /// contact type gives an empty label.
        /// </summary>
        private string GetContactTypeName(IInputChannelModel input)
        {
            if (input.InputContactType == IoContactType.NormallyClosed)
            {
                return ReportingResource.InputOutputNc;
            }

            return input.InputContactType == IoContactType.NormallyOpened
                    ? ReportingResource.InputOutputNo
                    : string.Empty;
        }

        /// <summary>
        /// Same mapping as GetContactTypeName, but returns the sentence describing the action for
        /// that contact type.
        /// </summary>
        private string GetContactTypeMessage(IInputChannelModel input)
        {
            if (input.InputContactType == IoContactType.NormallyClosed)
            {
                return ReportingResource.InputConfigThenActionNormallyClosed;
            }

            return input.InputContactType == IoContactType.NormallyOpened
                    ? ReportingResource.InputConfigThenActionNormallyOpened
                    : string.Empty;
        }
    }
}
