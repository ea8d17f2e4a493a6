/*
 * Builds the general-parameter part of a component report. It takes the component's enabled
 * channels that have a slot id and drops those already covered by the given slots. Each remaining
 * channel goes to the parameter report service, which decides per channel whether to add it to the
 * right-hand column. One trailing value from the data source factory is appended after the
 * channels.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Reports
{
    public class ComponentGeneralParameterReportService : IComponentGeneralParameterReportService
    {
        private readonly IComponentService componentService;
        private readonly IParameterReportService parameterReportService;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public ComponentGeneralParameterReportService(IComponentService componentService, IParameterReportService parameterReportService, IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.componentService = componentService;
            this.parameterReportService = parameterReportService;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        public void AddGeneralParameterInfos(IGenericReportSource reportSource, IComponentModel componentModel, bool syriTroIsActive, params ISlotModelBase[] slots)
        {
            var channels = GetVisibleChannels(componentModel, slots);

            foreach (var channel in channels)
            {
                if (parameterReportService.CanAdd(channel, syriTroIsActive))
                {
                    parameterReportService.Add(channel, reportSource.Right, ReportingResource.GeneralParameter, false, 0, syriTroIsActive);
                }
            }
            // Appended even when no channel was added, so the column always gains this one entry
            // after the channel rows.
            reportSource.Right.Add(reportValueDataSourceFactory.Create());
        }

        /// <summary>
        /// Keeps a channel only if it is enabled, has a non-empty SlotId, and no slot channel of
        /// any given slot has that SlotId as its Id or as its CreateFunction's OverChannelId. With
        /// no slots passed, every enabled channel with a slot id is kept. A channel with SlotId "3"
        /// is dropped if some slot lists a channel whose Id is "3", or whose create function points
        /// over "3".
        /// </summary>
        private IChannelModel[] GetVisibleChannels(IComponentModel componentModel, ISlotModelBase[] slots)
        {
            return componentService.GetChannels(componentModel).Where(channel => channel.Enabled).Where(channel => !string.IsNullOrEmpty(channel.SlotId))
                                   .ToArray().Where(channel => !slots.Any(slot => slot.SlotChannels.Any(
                                                                      slotChannel =>
                                                                          slotChannel.Id.Equals(channel.SlotId) ||
                                                                          (slotChannel.CreateFunction?.OverChannelId?.Equals(channel.SlotId) == true))))
                                   .ToArray();
        }
    }
}
