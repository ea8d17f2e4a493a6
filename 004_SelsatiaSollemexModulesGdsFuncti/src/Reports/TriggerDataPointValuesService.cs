namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;

    /// <summary>
    /// This class represents a trigger datapoint values service for datapoints.
    /// </summary>
    public class TriggerDataPointValuesService : DataPointValuesServiceBase, ITriggerDatapointValuesService
    {
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerDataPointValuesService" /> class.
        /// </summary>
        /// <param name="fullQualifiedNameFactory">The factory used for creating fully qualified names.</param>
        /// <param name="definitionsNameProvider">The provider for datapoint definition names.</param>
        /// <param name="reportValueDataSourceFactory">The report Value Datasource Factory interface.</param>
        public TriggerDataPointValuesService(IFullQualifiedNameFactory fullQualifiedNameFactory, IDefinitionsNameProvider definitionsNameProvider, IReportValueDataSourceFactory reportValueDataSourceFactory)
            : base(fullQualifiedNameFactory, definitionsNameProvider)
        {
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        /// <summary>
        /// Creates a list of trigger datapoint data sources.
        /// </summary>
        /// <param name="allDatapoints">All data points.</param>
        /// <param name="triggerDataPoints">The trigger data points.</param>
        /// <returns>
        /// The list of created data sources.
        /// </returns>
        public IList<IReportValueDataSource> CreateValues(IList<IDataPointModel> allDatapoints, IList<IDataPointReferenceWithValue> triggerDataPoints)
        {
            // One row per trigger reference, in the order given. Duplicates yield duplicate rows,
            // and an empty input gives an empty list.
            IList<IReportValueDataSource> valueDataSource = new List<IReportValueDataSource>();

            foreach (var inputDatapoint in triggerDataPoints)
            {
                // A null reference, or one whose id matches no data point, leaves datapoint null.
                // That null is still passed to the name and value type helpers of the base class.
                // If ids repeat, only the first match is used.
                var datapoint = allDatapoints.FirstOrDefault(dp => (dp.Id.Id == inputDatapoint?.EntityId));

                valueDataSource.Add(this.reportValueDataSourceFactory.Create(this.GetLocalizedFullQualifiedName(datapoint), this.GetLocalizedValueType(datapoint), TreeValueDataSourceLevel.First));
            }

            return valueDataSource;
        }
    }
}
