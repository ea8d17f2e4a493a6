/*
 * Builds timer report entries for a device's switch time set channels. CreateValues walks each
 * enabled channel, creates one DeviceTimersReportDataSource per channel and fills its Settings
 * through CreateTimerSettings, which emits one generic report source per timer configuration. Each
 * of those sources gets the configuration name on its left side. Its right side gets the rows
 * returned by the type, recurrence, validity and scene datapoint value services, in that order.
 * The injected factories and services are held in readonly fields and shared by all calls, and the
 * instance keeps no per-call state.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
    using Selsatia.Sollemex.Universal.Extensions;

    /// <summary>
    /// This class represents a channel service which creates values for reports which use the complete switch time set.
    /// </summary>
    public class SwitchTimeSetValueService : ITimerChannelValueService
    {
        /// <summary>
        /// Maps a channel to a provider whose DisplayName, when not null, replaces the channel's
        /// own entity name in the report.
        /// </summary>
        private readonly Func<ISwitchTimeSetModel, ILocalizedDefaultChannelNameProvider<ISwitchTimeSetModel>> localizedDefaultChannelNameCreator;

        private readonly ITimerTypeValuesService timerTypeValueService;

        private readonly ITimerRecurrenceValuesService timerRecurrenceValueService;
        private readonly ITimerValidityValuesService timerValidityValueService;

        private readonly ISceneDatapointValuesService sceneDatapointValuesService;
        /// <summary>
        /// Called with a flag that alternates per timer configuration; the meaning of the flag is
        /// left to the created source.
        /// </summary>
        private readonly Func<bool, IGenericReportSource> createGenericReportSource;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchTimeSetValueService" /> class.
        /// </summary>
        /// <param name="localizedDefaultChannelNameCreator">The channel name provider factory method.</param>
        /// <param name="timerTypeValueService">The timer type value service.</param>
        /// <param name="timerRecurrenceValueService">The timer recurrence value service.</param>
        /// <param name="timerValidityValueService">The timer validity value service.</param>
        /// <param name="sceneDatapointValuesService">The scene datapoint values service.</param>
        /// <param name="createGenericReportSource">The generic report source factory method,</param>
        /// <param name="reportValueDataSourceFactory">The report Value Datasource Factory interface.</param>
        public SwitchTimeSetValueService(
            Func<ISwitchTimeSetModel, ILocalizedDefaultChannelNameProvider<ISwitchTimeSetModel>> localizedDefaultChannelNameCreator,
            ITimerTypeValuesService timerTypeValueService,
            ITimerRecurrenceValuesService timerRecurrenceValueService,
            ITimerValidityValuesService timerValidityValueService,
            ISceneDatapointValuesService sceneDatapointValuesService,
            Func<bool, IGenericReportSource> createGenericReportSource,
            IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.localizedDefaultChannelNameCreator = localizedDefaultChannelNameCreator;
            this.timerTypeValueService = timerTypeValueService;
            this.timerRecurrenceValueService = timerRecurrenceValueService;
            this.timerValidityValueService = timerValidityValueService;
            this.sceneDatapointValuesService = sceneDatapointValuesService;
            this.createGenericReportSource = createGenericReportSource;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        /// <summary>
        /// Gets the position where the productinformations should be created.
        /// </summary>
        /// <value>
        /// This value is always 3.
        /// </value>
        public int Position => 3;

        /// <summary>
        /// Creates the specified values of the context with the given <see cref="IFunctionalChannelService" /> and  <see cref="IDataPointModel" /> models.
        /// </summary>
        /// <returns>
        /// The list of channel specific timer report data sources.
        /// </returns>
        /// <param name="channelService">The functional channel service.</param>
        /// <param name="allDatapoints">All datapoints.</param>
        /// <param name="device">The device model.</param>
        public IList<DeviceTimersReportDataSource> CreateValues(IFunctionalChannelService channelService, IList<IDataPointModel> allDatapoints, IPhysicalDeviceModel device)
        {
            var dataSources = new List<DeviceTimersReportDataSource>();

            // Disabled channels are filtered out, so they produce no data source at all; an
            // enabled channel with no timer configurations still yields one data source with empty
            // Settings.
            foreach (var channel in channelService.GetChannels<ISwitchTimeSetModel>(device).Where(channel => channel.Enabled))
            {
                var localizedDefaultChannelNameProvider = this.localizedDefaultChannelNameCreator(channel);

                // EntityName prefers the localized default name and falls back to the channel's
                // EntityName only when DisplayName is null, so an empty display name is kept as
                // is.
                var dataSource = new DeviceTimersReportDataSource
                {
                    DeviceName = device.EntityName,
                    EntityName = localizedDefaultChannelNameProvider.DisplayName ?? channel.EntityName,
                    LogicalName = channel.LogicalName
                };
                this.CreateTimerSettings(allDatapoints, channel)
                    .ForEach(dataSource.Settings.Add);
                dataSources.Add(dataSource);
            }

            return dataSources;
        }

        /// <summary>
        /// Returns one generic report source per timer configuration, in the model's enumeration
        /// order. The flag passed to the factory alternates starting with true: three
        /// configurations produce sources created with true, false, true.
        /// </summary>
        private IEnumerable<IGenericReportSource> CreateTimerSettings(IList<IDataPointModel> allDatapoints, ISwitchTimeModel model)
        {
            IList<IGenericReportSource> dataSources = new List<IGenericReportSource>();
            var left = true;
            foreach (var timerConfiguration in model.TimerConfigurations)
            {
                var genericReportSource = this.createGenericReportSource(left);

                this.CreateTimerSettingLeft(timerConfiguration).ForEach(genericReportSource.Left.Add);
                this.CreateTimerSettingRight(timerConfiguration, allDatapoints, model).ForEach(genericReportSource.Right.Add);

                // Toggled after each configuration so that consecutive entries receive opposite
                // flags.
                left = !left;
                dataSources.Add(genericReportSource);
            }

            return dataSources;
        }

        /// <summary>
        /// The left side holds a single first-level entry built from the configuration name alone.
        /// </summary>
        private IList<IReportValueDataSource> CreateTimerSettingLeft(ITimerConfiguration timerConfiguration)
        {
            var settings = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(timerConfiguration.Name, TreeValueDataSourceLevel.First)
            };
            return settings;
        }

        /// <summary>
        /// Right-side rows are concatenated in a fixed order: type, recurrence, validity, then
        /// scene datapoints; reordering these calls reorders the rows in the report.
        /// </summary>
        private IList<IReportValueDataSource> CreateTimerSettingRight(
            ITimerConfiguration timerConfiguration,
            IList<IDataPointModel> allDatapoints,
            ISwitchTimeModel model)
        {
            IList<IReportValueDataSource> settings = new List<IReportValueDataSource>();

            this.timerTypeValueService.CreateValues(timerConfiguration.Type)
                .ForEach(settings.Add);

            this.timerRecurrenceValueService.CreateValues(timerConfiguration.Recurrence)
                .ForEach(settings.Add);

            this.timerValidityValueService.CreateValues(timerConfiguration.Validity)
                .ForEach(settings.Add);

            // Scene datapoint rows are added only for switch time set models, and any other
            // ISwitchTimeModel gets just the type, recurrence and validity rows. When called from
            // CreateValues the model is always a switch time set, since channels are fetched as
            // ISwitchTimeSetModel.
            if (model is ISwitchTimeSetModel switchTimeSetModel)
            {
                // SceneDataPoints is materialized with ToList before being handed to the scene
                // service together with the full datapoint list and the current configuration.
                this.sceneDatapointValuesService.CreateValues(allDatapoints, switchTimeSetModel.SceneDataPoints.ToList(), timerConfiguration)
                    .ForEach(settings.Add);
            }

            return settings;
        }
    }
}
