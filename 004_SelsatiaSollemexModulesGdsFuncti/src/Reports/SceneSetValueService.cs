/*
 * Builds the scene section of a device report. Each enabled scene-set channel of the device gives
 * one DeviceScenesReportDataSource. It carries the device name, the channel's display name, and
 * the trigger datapoint lines from ITriggerDatapointValuesService. It also holds one generic
 * report source per scene configuration. In each source the left column holds the setting's name,
 * and the right column holds the datapoint lines that ISceneDatapointValuesService produces for
 * that setting. The sources alternate their odd/even flag in the order the settings are listed.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    public class SceneSetValueService : ISceneSetValueService
    {
        private readonly Func<ISceneSetModel, ILocalizedDefaultChannelNameProvider<ISceneSetModel>> localizedDefaultChannelNameCreator;
        private readonly ISceneDatapointValuesService sceneDatapointValuesService;
        private readonly ITriggerDatapointValuesService triggerDatapointValuesService;
        private readonly Func<bool, IGenericReportSource> createGenericReportSource;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public SceneSetValueService(
            Func<ISceneSetModel, ILocalizedDefaultChannelNameProvider<ISceneSetModel>> localizedDefaultChannelNameCreator,
            ISceneDatapointValuesService sceneDatapointValuesService,
            ITriggerDatapointValuesService triggerDatapointValuesService,
            Func<bool, IGenericReportSource> createGenericReportSource,
            IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.localizedDefaultChannelNameCreator = localizedDefaultChannelNameCreator;
            this.sceneDatapointValuesService = sceneDatapointValuesService;
            this.triggerDatapointValuesService = triggerDatapointValuesService;
            this.createGenericReportSource = createGenericReportSource;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        public IList<DeviceScenesReportDataSource> CreateValues(
            IFunctionalChannelService channelService, IList<IDataPointModel> allDatapoints, IPhysicalDeviceModel device)
        {
            IList<DeviceScenesReportDataSource> ret = new List<DeviceScenesReportDataSource>();

            // Disabled channels are skipped and do not appear in the report.
            foreach (var channel in channelService.GetChannels<ISceneSetModel>(device).Where(channel => channel.Enabled))
            {
                // A localized default-name provider is created for each channel. When its
                // DisplayName is null, the channel's EntityName is used instead.
                var localizedDefaultChannelName = localizedDefaultChannelNameCreator(channel);
                var deviceScene = new DeviceScenesReportDataSource
                {
                    DeviceName = device.EntityName,
                    EntityName = localizedDefaultChannelName.DisplayName ?? channel.EntityName,
                    LogicalName = channel.LogicalName
                };

                // Trigger lines are created from the channel's input datapoints and resolved
                // against the whole datapoint list.
                triggerDatapointValuesService.CreateValues(allDatapoints, channel.InputDataPoints.ToList()).ForEach(deviceScene.TriggerDatapoints.Add);
                CreateSceneSettings(allDatapoints, channel).ForEach(deviceScene.Settings.Add);

                ret.Add(deviceScene);
            }

            return ret;
        }
        
        private IEnumerable<IGenericReportSource> CreateSceneSettings(IList<IDataPointModel> allDatapoints, ISceneSetModel model)
        {
            IList<IGenericReportSource> ret = new List<IGenericReportSource>();

            // The flag starts as true and flips after each setting, so the first, third and later
            // odd settings get true and the rest get false.
            var isOdd = true;
            var sceneSettings = model.SceneConfigurations;

            foreach (var sceneSetting in sceneSettings)
            {
                // Each setting gets a new source created from the current odd/even flag. Its Left
                // and Right collections are filled from the two helpers below.
                var left = createGenericReportSource(isOdd);
                CreateSceneSettingLeft(sceneSetting).ForEach(left.Left.Add);
                CreateSceneSettingRight(sceneSetting, allDatapoints, model).ForEach(left.Right.Add);

                isOdd = !isOdd;
                ret.Add(left);
            }

            return ret;
        }

        private IList<IReportValueDataSource> CreateSceneSettingLeft(ISceneSetting sceneSetting)
        {
            var updatedValues = new List<IReportValueDataSource>();
            // The left column is always a single level-0 line holding the setting's name.
            updatedValues.Add(reportValueDataSourceFactory.Create(sceneSetting.Name, 0));
            return updatedValues;
        }

        private IList<IReportValueDataSource> CreateSceneSettingRight(ISceneSetting sceneSetting, IList<IDataPointModel> allDatapoints, ISceneSetModel model)
        {
            IList<IReportValueDataSource> updatedValues = new List<IReportValueDataSource>();
            // A null model leaves the right column empty. Otherwise every scene datapoint of the
            // channel is passed in, and the datapoint service keeps only the configurations that
            // belong to this setting.
            if (model != null)
            {
                sceneDatapointValuesService.CreateValues(allDatapoints, model.SceneDataPoints.ToList(), sceneSetting).ForEach(updatedValues.Add);
            }
            return updatedValues;
        }
    }
}
