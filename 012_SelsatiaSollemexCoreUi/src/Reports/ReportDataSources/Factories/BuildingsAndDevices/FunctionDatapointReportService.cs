/*
 * Appends a function's data points to a right-column row list. It adds a blank row, a heading,
 * then one label/value row per data point, sorted by label. Labels come from the localized channel
 * definition and fall back to the data point view's entity name. Values show the assigned data
 * point's qualified name, or a not-assigned text.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;

    public class FunctionDatapointReportService : IFunctionDatapointReportService
    {
        private readonly IFunctionService functionService;

        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;

        private readonly ILocalizationService localizationService;

        public FunctionDatapointReportService(IFunctionService functionService, IFullQualifiedNameFactory fullQualifiedNameFactory, ILocalizationService localizationService)
        {
            this.functionService = functionService;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
            this.localizationService = localizationService;
        }

        public void Add(IFunctionModel function, IList<IReportValueDataSource> right)
        {
            // ToArray runs the BuildDatapoints iterator once, so the Any check and the loop share
            // a single pass over the function service. Sorting uses the default string ordering of
            // the labels.
            var datapoints = this.BuildDatapoints(function).OrderBy(f => f.Key).ToArray();

            // Without any data point views, no rows are added at all, not even the blank row or
            // the heading.
            if (datapoints.Any())
            {
                right.Add(new ReportValueDataSource(string.Empty, 0));
                right.Add(new ReportValueDataSource(ReportingResource.FunctionDatapoints ?? "", 0));
                foreach (var datapoint in datapoints)
                {
                    // Sub-device entities are skipped when building the qualified name, so they
                    // don't appear in the displayed path.
                    var tail = datapoint.Value == null ? ReportingResource.DatapointsNotAssigned : this.fullQualifiedNameFactory.StartOn(datapoint.Value).Skip(entity => entity is ISubDeviceModel).CreateLazy().Value;
                    right.Add(new ReportValueDataSource(datapoint.Key, tail, 1, ""));
                }
            }
        }

        private IEnumerable<KeyValuePair<string, IDataPointModel>> BuildDatapoints(IFunctionModel function)
        {
            var localizedChannel = this.localizationService.GetChannelDefinition(function, function.ChannelTypeUrn, true);

            var datapointViews = this.functionService.GetDatapointviews(function);

            foreach (var datapointview in datapointViews)
            {
                // SingleOrDefault throws if the localized channel has two data points with the
                // same index. A null channel definition or an index with no match falls back to
                // the view's EntityName.
                var name = localizedChannel?.DataPoints.SingleOrDefault(dp => dp.Index == datapointview.Index)?.Name ?? datapointview.EntityName;
                yield return new KeyValuePair<string, IDataPointModel>(name, this.functionService.GetAssociatedDataPoint(datapointview));
            }
        }
    }
}
