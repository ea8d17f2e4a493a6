/*
 * Report service taking a location model and a caller-owned list of generic report sources; being
 * void, its only result channel in the signature is that list.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface IDeviceReportService
    {
        void Add(ILocationModel child, IList<IGenericReportSource> devices);
    }
}
