/*
 * Holds one internal data point as shown in a report: its entity name and its value type localized
 * through the definitions URN transformer, both read once in the constructor and not refreshed.
 */
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;

namespace Selsatia.Sollemex.Core.Reports.ReportDataSources
{
    public class ReportedInternalDataPoint
    {
        public ReportedInternalDataPoint(IInternalDataPointModel internalDataPointModel, IDefinitionsUrnTransformer definitionsUrnTransformer)
        {
            EntityName = internalDataPointModel.EntityName;
            DataPointType = definitionsUrnTransformer.GetLocalizedValueType(internalDataPointModel.ValueTypeUrn);
        }

        public string DataPointType { get; private set; }
        public string EntityName { get; private set; }
    }
}
