/*
 * Builds report entries for the door communication components tied to a location, each as one
 * generic report source with the component name in its left column and details in its right
 * column. Add fetches the location's components and passes each one to CreateComponentReport. That
 * method fills the right column in a fixed order: type, DCS line, parameters, channels,
 * connections, then subcomponents. Subcomponents repeat this layout one group level deeper. Every
 * helper appends to the same Right list, so the order of calls decides the printed order, and
 * groupLevel sets how far a row is indented.
 */
namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Types;
    using Contracts.Models;

    public class DoorCommunicationComponentsReportService : IComponentsReportService
    {
        private readonly ISetCategoryAndTypeService categoryAndTypeService;
        private readonly IChannelRefService channelRefService;
        private readonly IReportSettings reportSettings;
        private readonly IComponentConnectionService componentConnectionService;
        private readonly IComponentService componentService;
        private readonly Func<IGenericReportSource> createGenericReportDataSource;
        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;
        private readonly IParameterReportService parameterReportService;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;
        private readonly IZoneService zoneService;

        public DoorCommunicationComponentsReportService(IReportValueDataSourceFactory reportValueDataSourceFactory, IComponentService componentService,
            Func<IGenericReportSource> createGenericReportDataSource, IParameterReportService parameterReportService, IZoneService zoneService,
            ISetCategoryAndTypeService categoryAndTypeService, IComponentConnectionService componentConnectionService,
            IFullQualifiedNameFactory fullQualifiedNameFactory, IChannelRefService channelRefService, IReportSettings reportSettings)
        {
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            this.componentService = componentService;
            this.createGenericReportDataSource = createGenericReportDataSource;
            this.parameterReportService = parameterReportService;
            this.zoneService = zoneService;
            this.categoryAndTypeService = categoryAndTypeService;
            this.componentConnectionService = componentConnectionService;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
            this.channelRefService = channelRefService;
            this.reportSettings = reportSettings;
        }

        /// <summary>
        /// Appends to the caller's list rather than replacing it, one entry per associated
        /// component, in the order the component service returns them.
        /// </summary>
        public void Add(ILocationModel location, bool isSyriTro, IList<IGenericReportSource> components)
        {
            // Nothing is added when DCS printing is off or for a SyriTro project; the list
            // passed in is left unchanged.
            if (this.reportSettings.EnabledPrintDcs && !isSyriTro)
            {
                this.componentService.GetAssociatedComponents(location).ForEach(component => components.Add(this.CreateComponentReport(component)));
            }
        }

        /// <summary>
        /// A new report source comes from the factory for each component, so entries never share
        /// rows.
        /// </summary>
        private IGenericReportSource CreateComponentReport(IComponentModel componentModel)
        {
            IGenericReportSource result = this.createGenericReportDataSource();

            result.Left.Add(this.reportValueDataSourceFactory.Create(componentModel.EntityName, 0));

            // typeName starts empty, so if SetCategoryAndType never calls the type callback, the
            // type row prints blank; the category callback throws its value away.
            string typeName = string.Empty;
            this.categoryAndTypeService.SetCategoryAndType(componentModel, category => { }, type => typeName = type);

            result.Right.Add(this.reportValueDataSourceFactory.Create(ReportingResource.ComponentType, typeName, 0));
            // GetDcsLine returns null when the component has no DCS line zone, so the line row
            // then has no value.
            result.Right.Add(this.reportValueDataSourceFactory.Create(ReportingResource.ComponentLine, this.GetDcsLine(componentModel)));

            this.AddParameters(result, componentModel, Resources.Parameters, true);
            this.AddChannels(result, componentModel);
            this.AddConnections(result, componentModel, true);
            this.AddSubComponents(result, componentModel);

            // The closing blank row separates this component's rows from the next entry's.
            result.Right.Add(this.reportValueDataSourceFactory.Create());

            return result;
        }

        /// <summary>
        /// Writes only to the Right column; withBlankLine and groupLevel are passed through
        /// unchanged to the parameter report service.
        /// </summary>
        private void AddParameters(IGenericReportSource report, IParameterHostBaseModel parameterHost, string headerName, bool withBlankLine = false,
            int groupLevel = 0)
        {
            this.parameterReportService.Add(parameterHost, report.Right, headerName, withBlankLine, groupLevel);
        }

        private void AddChannels(IGenericReportSource reportSource, IComponentModelBase componentModel, int groupLevel = 0)
        {
            // A channel prints only when enabled and it either has a parameter with a OBVOBEX hint and
            // a non-empty value, or has at least one connection; other channels are omitted
            // entirely.
            foreach (IChannelModel channel in
                this.componentService.GetChannels(componentModel)
                    .Where(channel => channel.Enabled && (channel.Parameters.Any(parameter => parameter.ObvobexHint != ObvobexHintEnum.None && parameter.ValueString != string.Empty) ||
                                                          this.componentConnectionService.GetConnectedModels(channel).Any())))
            {
                // Each printed channel starts with a blank row, then its name at the caller's
                // group level.
                reportSource.Right.Add(this.reportValueDataSourceFactory.Create());
                reportSource.Right.Add(this.reportValueDataSourceFactory.Create(channel.EntityName, groupLevel));

                // The channel's parameters and connections sit one level below its name, with no
                // extra blank line before the connections.
                this.AddParameters(reportSource, channel, Resources.Parameters, groupLevel: groupLevel + 1);
                this.AddConnections(reportSource, channel, groupLevel: groupLevel + 1);
            }
        }

        /// <summary>
        /// Uses the component layout at level 1, with no DCS line and no nested subcomponents;
        /// channels are passed level 1, so their parameters and connections land at level 2.
        /// </summary>
        private void AddSubComponent(IGenericReportSource reportSource, ISubComponentModel subComponent)
        {
            reportSource.Right.Add(this.reportValueDataSourceFactory.Create());
            reportSource.Right.Add(this.reportValueDataSourceFactory.Create(subComponent.EntityName, 0));

            string typeName = string.Empty;

            this.categoryAndTypeService.SetCategoryAndType(subComponent, category => { }, type => typeName = type);
            reportSource.Right.Add(this.reportValueDataSourceFactory.Create(ReportingResource.ComponentType, typeName, 1));

            this.AddParameters(reportSource, subComponent, Resources.Parameters, true, 1);
            this.AddChannels(reportSource, subComponent, 1);
            this.AddConnections(reportSource, subComponent, true, 1);
        }

        private void AddSubComponents(IGenericReportSource reportSource, IComponentModel componentModel)
        {
            this.componentService.GetSubComponents(componentModel).ForEach(subComponent => this.AddSubComponent(reportSource, subComponent));
        }

        private void AddConnection(IGenericReportSource reportSource, IServiceObject source, IServiceObject destination, int count, int groupLevel = 0)
        {
            // Stays empty if the name factory never fires its update callback, and the connection
            // row then shows no name.
            string fullChannelName = string.Empty;

            // Path entities that are ISubDeviceModel are skipped when the destination's full
            // qualified name is built.
            this.fullQualifiedNameFactory.StartOn(destination as IGdsObject).Skip(entity => entity is ISubDeviceModel).OnUpdateSetProperty(fullQualifiedName => fullChannelName = fullQualifiedName)
                .Create();

            // The connection row is indented one level below the Connections header, and count
            // goes into the label format, so the third destination gets the label formatted with
            // 3.
            reportSource.Right.Add(this.reportValueDataSourceFactory.Create(string.Format(ReportingResource.ComponentConnectionName, count), fullChannelName, groupLevel+1));

            // The source counts as the component if it is an IComponentModelBase, otherwise the
            // destination does; the channel is the destination if it is an IChannelModel,
            // otherwise the source.
            IChannelRefModel channelRef = this.channelRefService.GetReference((source is IComponentModelBase ? source : destination) as IComponentModelBase,
                destination is IChannelModel ? destination as IChannelModel : source as IChannelModel);
            // Parameters print only when a channel reference exists, indented two levels below the
            // header, under their connection row.
            if (channelRef != null)
            {
                this.AddParameters(reportSource, channelRef, Resources.Parameters, groupLevel: groupLevel + 2);
            }
        }

        /// <summary>
        /// Shared by both overloads below; ToList makes the destinations enumerate only once for
        /// both the Any check and the loop.
        /// </summary>
        private void AddConnections(IGenericReportSource reportSource, IServiceObject source, IEnumerable<IServiceObject> destinations, bool withBlankLine = false,
            int groupLevel = 0)
        {
            List<IServiceObject> destinationsList = destinations.ToList();
            // With no destinations nothing is written at all, neither the blank line nor the
            // Connections header.
            if (destinationsList.Any())
            {
                if (withBlankLine)
                {
                    reportSource.Right.Add(this.reportValueDataSourceFactory.Create());
                }

                reportSource.Right.Add(this.reportValueDataSourceFactory.Create(ReportingResource.ComponentConnections, groupLevel));

                // count is pre-incremented, so numbering starts at 1: three destinations are
                // labelled 1, 2 and 3.
                int count = 0;

                foreach (IServiceObject destination in destinationsList)
                {
                    this.AddConnection(reportSource, source, destination, ++count, groupLevel);
                }
            }
        }

        private void AddConnections(IGenericReportSource reportSource, IComponentModelBase sourceComponent, bool withBlankLine = false, int groupLevel = 0)
        {
            // For a component, destinations come from GetConnectedChannelModels; the channel
            // overload uses GetConnectedModels instead.
            IEnumerable<IServiceObject> destinations = this.componentConnectionService.GetConnectedChannelModels(sourceComponent);
            this.AddConnections(reportSource, sourceComponent, destinations, withBlankLine, groupLevel);
        }

        private void AddConnections(IGenericReportSource reportSource, IChannelModel sourceChannel, bool withBlankLine = false, int groupLevel = 0)
        {
            IEnumerable<IServiceObject> destinations = this.componentConnectionService.GetConnectedModels(sourceChannel);
            this.AddConnections(reportSource, sourceChannel, destinations, withBlankLine, groupLevel);
        }

        private string GetDcsLine(IComponentModel componentModel)
        {
            // SingleOrDefault yields null when no DCS line zone is found and throws
            // InvalidOperationException when more than one is found.
            return this.zoneService.GetAssociatedZonesByItsLocation<IDcsLineModel>(componentModel).SingleOrDefault()?.EntityName;
        }
    }
}
