/*
 * Adds three rows for a function to the given list: its entity name, a blank row, and its type
 * text localized through the entity localizer.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Reports;

    public class FunctionGeneralReportService : IFunctionGeneralReportService
    {
        private readonly IEntityLocalizerFactory entityLocalizerFactory;

        public FunctionGeneralReportService(IEntityLocalizerFactory entityLocalizerFactory)
        {
            this.entityLocalizerFactory = entityLocalizerFactory;
        }


        public void Add(IFunctionModel function, IList<IReportValueDataSource> reportValueDataSources)
        {
            reportValueDataSources.Add(new ReportValueDataSource(function.EntityName, 0));
            reportValueDataSources.Add(new ReportValueDataSource(string.Empty, 0));
            var functionType = function.FullName;
            // functionType starts as FullName and is replaced only if the localizer calls the
            // callback, so FullName is the fallback type text.
            this.entityLocalizerFactory.Create(function, type => functionType = type, null);
            reportValueDataSources.Add(new ReportValueDataSource(functionType, 0));
        }
    }
}
