/*
 * Appends two label/value rows to a report column: the name of the function's trade, and the text
 * that the visualization elements collection stores for the function's icon id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Resources;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public class FunctionTradeReportService : IFunctionTradeReportService
    {
        private readonly IVisualizationElementsCollection visualizationElementsCollection;
        private readonly ITradeService tradeService;

        public FunctionTradeReportService(ITradeService tradeService, IVisualizationElementsCollection visualizationElementsCollection)
        {
            this.tradeService = tradeService;
            this.visualizationElementsCollection = visualizationElementsCollection;
        }

        public void Add(IFunctionModel function, IList<IReportValueDataSource> reportValueDataSources)
        {
            // When the trade service finds no trade, the null-conditional makes tradeName null,
            // and the trade row is still added with that null value.
            string tradeName = tradeService.GetTradeOf(function)?.EntityName;
            string iconUrn = visualizationElementsCollection.GetTextBy(function.IconId);

            // A null resource label is replaced by an empty string so the row always has a
            // non-null label; the trade row always comes before the symbol row.
            reportValueDataSources.Add(new ReportValueDataSource(ReportingResource.FunctionTrade ?? string.Empty, tradeName));
            reportValueDataSources.Add(new ReportValueDataSource(ReportingResource.FunctionSymbol ?? string.Empty, iconUrn));
        }
    }
}
