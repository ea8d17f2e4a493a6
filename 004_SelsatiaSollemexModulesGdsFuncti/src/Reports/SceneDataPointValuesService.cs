/*
 * Turns the datapoint configurations of one scene setting into indented report lines. CreateValues
 * first checks whether the setting is a TimeRange timer. FetchDatapointConfigurations then picks
 * the configurations whose Index matches the setting and pairs each with its datapoint model,
 * turning values and delays into local text. CreateDatapointConfigurations writes a blank line and
 * a "DataPoints" heading at level 0, then one level-1 line per configuration. When no
 * configuration matches, the result is an empty list with no heading.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Universal.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    public sealed class SceneDataPointValuesService : DataPointValuesServiceBase, ISceneDatapointValuesService
    {
        /// <summary>
        /// Only timers whose selected type is TimeRange count as timed scenes; only those get exit
        /// value and exit delay lines in the report.
        /// </summary>
        private static readonly TimerTypeEnum[] PeriodConfiguraionTypes = new[] { TimerTypeEnum.TimeRange };
        private readonly IDatapointValueTypeService datapointValueTypeService;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public SceneDataPointValuesService(
            IFullQualifiedNameFactory fullQualifiedNameFactory,
            IDefinitionsNameProvider definitionsNameProvider,
            IDatapointValueTypeService datapointValueTypeService,
            IReportValueDataSourceFactory reportValueDataSourceFactory) : base(fullQualifiedNameFactory, definitionsNameProvider)
        {
            this.datapointValueTypeService = datapointValueTypeService;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        public IList<IReportValueDataSource> CreateValues(
            IList<IDataPointModel> allDatapoints, IList<ISceneDataPoint> sceneDataPoints, ISceneSetting sceneSetting)
        {
            // The flag is false when the setting is null, is not an ITimerConfiguration, or has a
            // timer type other than TimeRange. In those cases exit value and exit delay are left
            // out of every line.
            var isPeriodConfiguration = sceneSetting is ITimerConfiguration timerConfiguration && PeriodConfiguraionTypes.Contains(timerConfiguration.Type.SelectedType);
            return CreateDatapointConfigurations(FetchDatapointConfigurations(allDatapoints, sceneDataPoints, sceneSetting), isPeriodConfiguration);
        }

        private IList<DataPointConfigurationValue> FetchDatapointConfigurations(
            IList<IDataPointModel> allDatapoints, IList<ISceneDataPoint> sceneDataPoints, ISceneSetting sceneSetting)
        {
            var ret = new List<DataPointConfigurationValue>();
            // Gathers the configurations of all scene datapoints into one sequence and keeps only
            // those whose Index equals the setting's Index. The sequence is turned into a list
            // before the loop runs.
            foreach (var configuration in sceneDataPoints.SelectMany(sdp => sdp.SceneDataPointConfigurations.Where(sdpc => sdpc.Index == sceneSetting?.Index)).ToList())
            {
                // The parent scene datapoint is found by ParentEntityId, taking the first match.
                // If there is no parent or no matching model, dataPoint stays null and is passed
                // on as null to the name, type and value conversions.
                var sceneDataPoint = sceneDataPoints.FirstOrDefault(sdp => sdp.EntityId == configuration.ParentEntityId);
                var dataPoint = allDatapoints.FirstOrDefault(dp => dp.Id.Id == sceneDataPoint?.EntityId);

                ret.Add(new DataPointConfigurationValue
                {
                    Enabled = configuration.Enabled,
                    FullQualifiedName = GetLocalizedFullQualifiedName(dataPoint),
                    Type = GetLocalizedValueType(dataPoint),
                    Value = datapointValueTypeService.ConvertToLocalString(dataPoint?.ValueTypeUrn, configuration.Value),
                    Delay = CreateDelayValue(configuration.Delay),
                    ExitValue = datapointValueTypeService.ConvertToLocalString(dataPoint?.ValueTypeUrn, configuration.ExitValue),
                    ExitDelay = CreateDelayValue(configuration.ExitDelay),
                });
            }
            return ret;
        }

        /// <summary>
        /// A null, empty or whitespace delay becomes an empty string, so AppendDataPointReportValue
        /// leaves it out. Otherwise the text is converted as an Integer value and the localized
        /// unit is added after a space, so "5" becomes the converted 5 followed by that unit.
        /// </summary>
        private string CreateDelayValue(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return string.Empty;
            }

            return $"{datapointValueTypeService.ConvertToLocalString("de.selsatia.schema.valuetypes.Integer", source)} {ReportingResource.DataPointDelayUnit}";
        }

        private IList<IReportValueDataSource> CreateDatapointConfigurations(
            IList<DataPointConfigurationValue> datapointConfigurations, bool isPeriodConfiguration)
        {
            if (datapointConfigurations.Any())
            {
                // The two heading rows appear only when at least one configuration exists.
                var paramValues = new List<IReportValueDataSource>
                {
                    reportValueDataSourceFactory.Create(string.Empty, 0),
                    reportValueDataSourceFactory.Create(ReportingResource.DataPoints, 0),
                };
                datapointConfigurations.ForEach(dpc => paramValues.Add(CreateDatapointConfigurations(dpc, isPeriodConfiguration)));
                return paramValues;
            }
            return new List<IReportValueDataSource>();
        }

        /// <summary>
        /// Builds "Name: Type" and, for enabled configurations, adds ", label: value" for value and
        /// delay. Exit value and exit delay are added only for TimeRange timers. A disabled
        /// configuration still gets a line, but it shows only name and type. Every line is created
        /// at level 1, below the level-0 heading.
        /// </summary>
        private IReportValueDataSource CreateDatapointConfigurations(DataPointConfigurationValue datapointConfiguration, bool isPeriodConfiguration)
        {
            var datapointSb = new StringBuilder();
            datapointSb.Append($"{datapointConfiguration.FullQualifiedName}: {datapointConfiguration.Type}");
            if (datapointConfiguration.Enabled)
            {
                AppendDataPointReportValue(datapointSb, ReportingResource.DataPointValue, datapointConfiguration.Value);
                AppendDataPointReportValue(datapointSb, ReportingResource.DataPointDelay, datapointConfiguration.Delay);
                if (isPeriodConfiguration)
                {
                    AppendDataPointReportValue(datapointSb, ReportingResource.DataPointExitValue, datapointConfiguration.ExitValue);
                    AppendDataPointReportValue(datapointSb, ReportingResource.DataPointExitDelay, datapointConfiguration.ExitDelay);
                }
            }
            return reportValueDataSourceFactory.Create(datapointSb.ToString(), 1);
        }

        private void AppendDataPointReportValue(StringBuilder stringBuilder, string description, string value)
        {
            // Empty values, such as a delay that was never set, add nothing, so the line never
            // shows a label with no value.
            if (!string.IsNullOrEmpty(value))
            {
                stringBuilder.Append($", {description}: ").Append(value);
            }
        }

        /// <summary>
        /// Holds the already localized text of one configuration between fetching and formatting.
        /// </summary>
        private class DataPointConfigurationValue
        {
            public string FullQualifiedName { get; set; }

            public string Type { get; set; }

            public bool Enabled { get; set; }

            public string Value { get; set; }

            public string Delay { get; set; }

            public string ExitValue { get; set; }

            public string ExitDelay { get; set; }
        }
    }
}
