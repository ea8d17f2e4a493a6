/*
 * Takes one function model and a caller-owned list of report value data sources named right. The
 * method returns nothing.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface IFunctionParameterReportService
    {
        void Add(IFunctionModel function, IList<IReportValueDataSource> right);
    }
}
