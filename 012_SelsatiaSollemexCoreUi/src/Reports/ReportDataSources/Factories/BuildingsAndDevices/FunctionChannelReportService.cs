/*
 * Adds a channel section for a function to a report column: a blank spacer row, a heading row, and
 * a row pairing the channel name with its address. BuildChannel resolves the name and, only when
 * exactly one channel is associated, the channel itself. The address is built by the full
 * qualified name factory starting at the channel and skipping sub-device entities, or it falls
 * back to the not-assigned text.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    using System.Collections.Generic;
    using System.Linq;
    using Modules.Visualization.Contracts.Service;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.Channel;
    using Core.Contracts.DataPoints;
    using Core.Contracts.Device;
    using Core.Contracts.Package;
    using Core.Contracts.Reports;

    public class FunctionChannelReportService : IFunctionChannelReportService
    {
        private readonly IFunctionService functionService;
        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;
        private readonly ILocalizationService localizationService;

        public FunctionChannelReportService(IFunctionService functionService, IFullQualifiedNameFactory fullQualifiedNameFactory, ILocalizationService localizationService)
        {
            this.functionService = functionService;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
            this.localizationService = localizationService;
        }

        public void Add(IFunctionModel function, IList<IReportValueDataSource> right)
        {
            var channel = this.BuildChannel(function);

            right.Add(new ReportValueDataSource(string.Empty));
            right.Add(new ReportValueDataSource(ReportingResource.FunctionChannel ?? ""));
            // Channel.Value is null when no channel or several channels are associated, so both
            // cases show the not-assigned text.
            var channelAddress = channel.Value == null ? ReportingResource.ChannelNotAssigned : this.fullQualifiedNameFactory
                    .StartOn(channel.Value).Skip(entity => entity is ISubDeviceModel).CreateLazy().Value;

            right.Add(new ReportValueDataSource(channel.Key, channelAddress));
        }

        /// <summary>
        /// The key prefers the localized channel definition's name, then the single channel's
        /// entity name, and is null if neither exists.
        /// </summary>
        private KeyValuePair<string, IChannelModel> BuildChannel(IFunctionModel function)
        {
            var channelDefinition = this.localizationService.GetChannelDefinition(function, function.ChannelTypeUrn, true);
            var channels = this.functionService.GetAssociatedChannels(function);
            IChannelModel channel = null;

            // With two associated channels the channel stays null, so the report treats it the
            // same as having none.
            if (channels.Count() == 1)
            {
                channel = channels.Single();
            }

            return new KeyValuePair<string, IChannelModel>(channelDefinition?.Name ?? channel?.EntityName, channel);
        }
    }
}
