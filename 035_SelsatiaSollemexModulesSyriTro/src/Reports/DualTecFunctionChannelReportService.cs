/*
 * Writes a function's channel list into a report column: a blank separator row, a heading row,
 * then one row per actuator or sensor channel associated with the function. Channels come from two
 * repository associations and are filtered through the DualTec information service. The component
 * channel report service describes each one by its component, device, location and slot. An absent
 * channel shows the no-channel text instead.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Reports
{
    internal class DualTecFunctionChannelReportService : IDualTecFunctionChannelReportService
    {
        private readonly IDualTecInformationService dualTecInformationService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ISyriTroComponentChannelReportService syriTroComponentChannelReportService;

        public DualTecFunctionChannelReportService(IDualTecInformationService dualTecInformationService, IRepositoryFactory repositoryFactory,
            ISyriTroComponentChannelReportService syriTroComponentChannelReportService)
        {
            this.dualTecInformationService = dualTecInformationService;
            this.repositoryFactory = repositoryFactory;
            this.syriTroComponentChannelReportService = syriTroComponentChannelReportService;
        }

        public void Add(IFunctionModel function, IList<IReportValueDataSource> right)
        {
            // The empty row and the heading are added first, so the channel rows always follow
            // them in the column.
            right.Add(new ReportValueDataSource(string.Empty));
            right.Add(new ReportValueDataSource(ReportingResource.FunctionChannels ?? ""));

            foreach (var keyValuePair in BuildChannels(function))
            {
                // A null value arises only for the single labelled row, when the function has no
                // qualifying channel.
                var value = keyValuePair.Value == null
                    ? ReportingResource.SyriTroNoChannelAssigned
                    : syriTroComponentChannelReportService.GetConnectedSlotAndPosition(keyValuePair.Value);

                right.Add(new ReportValueDataSource(keyValuePair.Key, value, 1, ""));
            }
        }

        /// <summary>
        /// Always returns at least one pair. The first pair carries the actuators-and-sensors label
        /// with the first channel or null, and later channels get an empty label so they read as
        /// continuation lines. For three channels A, B, C this gives (label, A), ("", B), ("", C);
        /// for none it gives (label, null).
        /// </summary>
        private IList<KeyValuePair<string, IChannelModel?>> BuildChannels(IFunctionModel function)
        {
            using var repository = repositoryFactory.CreateRepository();

            IList<KeyValuePair<string, IChannelModel?>> pairs = new List<KeyValuePair<string, IChannelModel?>>();

            // ToArray runs the query while the repository is still open, since the repository is
            // disposed when this method returns.
            var channels = GetAssociatedChannels(function, repository).Where(IsActuatorOrSensor).ToArray();

            pairs.Add(new KeyValuePair<string, IChannelModel?>(ReportingResource.SyriTroActuatorsAndSensors, channels.FirstOrDefault()));

            if (channels.Count() > 1)
            {
                foreach (var channelModel in channels.Skip(1))
                {
                    pairs.Add(new KeyValuePair<string, IChannelModel?>(string.Empty, channelModel));
                }
            }

            return pairs;
        }

        private bool IsActuatorOrSensor(IChannelModel channel)
        {
            return dualTecInformationService.IsSensor(channel) || dualTecInformationService.IsActuator(channel);
        }

        /// <summary>
        /// Plain channels are listed before function timer channels. Concat keeps that order and
        /// does not remove a channel that appears in both associations.
        /// </summary>
        private IEnumerable<IChannelModel> GetAssociatedChannels(IFunctionModel function, IRepository repository)
        {
            return repository.GetAssociatedEntities<IChannelModel>(function, QualifiedName.ChannelViewsToChannels).Concat(
                repository.GetAssociatedEntities<IChannelModel>(function, QualifiedName.ChannelViewsToFunctionTimerChannels));
        }
    }
}
