/*
 * Builds one report source for each component associated with a location, and does so only for
 * SyriTro reports. Each report shows the component name on the left. On the right it shows the
 * device certificate and installer notes, then general parameters from a shared service, then one
 * block per enabled slot. The slots of a component are fetched once and used by both the general
 * parameter service and the slot blocks. Slot and operation names prefer the localized package
 * component and fall back to the model's own name or operation id.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
    using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices;
    using Selsatia.Sollemex.NotTranslatedResources;
    using Selsatia.Sollemex.Universal.Extensions;

    using static Selsatia.Sollemex.Modules.SyriTro.Reports.ReportingResource;

    public class SyriTroComponentReportService : ISyriTroComponentReportService
    {
        private readonly IComponentService componentService;

        private readonly Func<IGenericReportSource> createGenericReportDataSource;

        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        private readonly ISlotConnectionService slotConnectionService;

        private readonly ILocalizationService localizationService;
        private readonly ISensorVisualizationService sensorVisualizationService;
        private readonly IComponentGeneralParameterReportService componentGeneralParameterReportService;

        private readonly IParameterReportService parameterReportService;

        public SyriTroComponentReportService(
            IComponentService componentService,
            Func<IGenericReportSource> createGenericReportDataSource,
            IReportValueDataSourceFactory reportValueDataSourceFactory,
            ISlotConnectionService slotConnectionService,
            ILocalizationService localizationService,
            ISensorVisualizationService sensorVisualizationService,
            IComponentGeneralParameterReportService componentGeneralParameterReportService, IParameterReportService parameterReportService)
        {
            this.componentService = componentService;
            this.createGenericReportDataSource = createGenericReportDataSource;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            this.slotConnectionService = slotConnectionService;
            this.localizationService = localizationService;
            this.sensorVisualizationService = sensorVisualizationService;
            this.componentGeneralParameterReportService = componentGeneralParameterReportService;
            this.parameterReportService = parameterReportService;
        }

        /// <summary>
        /// Appends to the caller's list rather than returning one, so several services can
        /// contribute to a shared report. When isSyriTro is false, nothing is added.
        /// </summary>
        public void Add(ILocationModel location, bool isSyriTro, IList<IGenericReportSource> components)
        {
            if (!isSyriTro)
            {
                return;
            }

            // Each report is built with isSyriTro fixed to true, because the false case has
            // already returned above.
            this.componentService.GetAssociatedComponents(location).ForEach(component => components.Add(this.CreateComponentReport(component, true)));
        }

        /// <summary>
        /// The steps run in a fixed order and all append to the same source, so this order sets the
        /// order of the right-hand entries.
        /// </summary>
        private IGenericReportSource CreateComponentReport(IComponentModel componentModel, bool isSyriTro)
        {
            var componentReport = this.createGenericReportDataSource();

            this.AddGeneralInfos(componentReport, componentModel);
            // Materialized once so the slot list is not enumerated twice. The same array reaches
            // both the general parameter service and the slot section.
            var slots = this.slotConnectionService.GetSlotsFromHost(componentModel).ToArray();
            this.componentGeneralParameterReportService.AddGeneralParameterInfos(componentReport, componentModel, isSyriTro, slots);
            this.AddSlotInformation(componentReport, slots, componentModel, isSyriTro);
            return componentReport;
        }

        private void AddGeneralInfos(
            IGenericReportSource reportSource,
            IComponentModel componentModel)
        {
            // The cast throws if the component is not an IParameterSetsHostModel. A missing
            // "component.DeviceCertificate" parameter in the "DTController" set yields null rather
            // than throwing.
            var deviceCertificate = ((IParameterSetsHostModel)componentModel).GetParameterSetParameter("DTController", "component.DeviceCertificate")?.ValueString;
            reportSource.Left.Add(this.reportValueDataSourceFactory.Create(componentModel.EntityName));
            reportSource.Right.Add(this.reportValueDataSourceFactory.Create(DeviceCertificate, deviceCertificate));
            reportSource.Right.Add(this.reportValueDataSourceFactory.Create(InstallerNotes, componentModel.InstallerNotes));
        }

        private void AddSlotInformation(
            IGenericReportSource reportSource,
            ISlotModelBase[] slots,
            IComponentModel componentModel,
            bool isSyriTro)
        {
            // Disabled slots are skipped, and the rest are listed in ascending SortId.
            foreach (var slot in slots.Where(slot => slot.Enabled).OrderBy(slot => slot.SortId))
            {
                var selectedFunctionId = this.slotConnectionService.GetSelectedOperationId(componentModel, slot);
                // Result waits for the localization task, which is requested again for every slot.
                // Any missing link gives a null localized slot: no package component, no slot
                // definitions, or no definition with this slot's Id.
                var localizedSlot = this.GetLocalizedComponent(componentModel).Result?.SlotsDefinitions?
                    .FindSlots(slotDef => slotDef.Id.Equals(slot.Id))?.FirstOrDefault();

                // An empty or whitespace-only localized name falls back to the slot's own Name.
                var slotName = !string.IsNullOrWhiteSpace(localizedSlot?.Name) ? localizedSlot.Name : slot.Name;
                var selectedFunctionName = this.GetLocalizedOperationName(localizedSlot, selectedFunctionId);

                reportSource.Right.Add(this.reportValueDataSourceFactory.Create(slotName));
                reportSource.Right.Add(this.reportValueDataSourceFactory.Create(SelectedOperation, selectedFunctionName));

                // Each slot block adds, in order: name, selected operation, consumers, parameters,
                // visualization and a separator. This selected channel may be null, and
                // AddVisualization then adds nothing.
                var selectedFunction = this.slotConnectionService.GetChannelOfSelectedId(componentModel, selectedFunctionId);
                this.AddConsumer(reportSource, componentModel, selectedFunctionId);
                this.AddSlotParameter(reportSource, selectedFunction, isSyriTro);
                this.AddVisualization(reportSource, selectedFunction);
                // The entry created with no arguments separates one slot block from the next.
                reportSource.Right.Add(this.reportValueDataSourceFactory.Create());

            }
        }

        /// <summary>
        /// For example, if the localized slot has a channel with Id "op1" and ParameterValueName
        /// "Heating", the result is "Heating". If that name is empty or no channel matches, the
        /// result is "op1". If the operation id itself is null or empty, the result is
        /// NoFunctionSelected. A null localized slot takes the same fallback path.
        /// </summary>
        private string GetLocalizedOperationName(IPackageSlotModelBase localizedSlot, string selectedOperationId)
        {
            var selectedChannelOperation = localizedSlot?.SlotChannels?.FirstOrDefault(
                channel => channel.Id.Equals(selectedOperationId));

            if (string.IsNullOrEmpty(selectedChannelOperation?.ParameterValueName))
            {
                return string.IsNullOrEmpty(selectedOperationId) ? NoFunctionSelected : selectedOperationId;
            }

            return selectedChannelOperation.ParameterValueName;
        }

        private void AddConsumer(
            IGenericReportSource reportSource,
            IComponentModel componentModel,
            string selectedOperationId)
        {
            // A null result becomes an empty array, so the code below never sees null. Only
            // IChannelviewModel entries are kept, and the out value is discarded.
            var consumers = this.slotConnectionService.GetConnectedConsumer(
            componentModel,
            selectedOperationId, out _)?.OfType<IChannelviewModel>().ToArray()
               ?? Array.Empty<IChannelviewModel>();

            var consumerNames = new StringBuilder();

            // Each consumer name goes on its own line, so even an empty name adds a line break.
            // NoConsumersConnected appears only when there are no consumers at all.
            consumers.ForEach(consumer => consumerNames.AppendLine(consumer.EntityName));
            reportSource.Right.Add(reportValueDataSourceFactory.Create(
                ConnectedConsumers,
                string.IsNullOrEmpty(consumerNames.ToString()) ? NoConsumersConnected : consumerNames.ToString()));
        }

        private void AddSlotParameter(
            IGenericReportSource reportSource,
            IChannelModel selectedFunction,
            bool isSyriTro)
        {
            // Whether parameters appear is decided entirely by CanAdd for this channel and mode.
            // When it refuses, the slot block has no parameter entries.
            if (this.parameterReportService.CanAdd(selectedFunction, isSyriTro))
            {
                this.parameterReportService.Add(selectedFunction, reportSource.Right, Parameter, false, 0, isSyriTro);
            }
        }

        private void AddVisualization(IGenericReportSource reportSource, IChannelModel selectedFunction)
        {
            if (selectedFunction == null)
            {
                return;
            }

            // Only the first visualization is reported. A null or empty result adds no entry.
            var sensorVisualizationIds = this.sensorVisualizationService.GetSensorVisualizations(selectedFunction);
            var firstSensorVisualization = sensorVisualizationIds?.FirstOrDefault();

            if (firstSensorVisualization != null)
            {
                reportSource.Right.Add(this.reportValueDataSourceFactory.Create(Visualisations, firstSensorVisualization.EntityName));
            }
        }

        /// <summary>
        /// Returns the task unawaited. In this class its only caller reads Result, so the wait
        /// happens in AddSlotInformation.
        /// </summary>
        private Task<IPackageComponentModel> GetLocalizedComponent(IComponentModel componentModel)
        {
            return this.localizationService.GetPackageComponentModelAsync(componentModel);
        }
    }
}
