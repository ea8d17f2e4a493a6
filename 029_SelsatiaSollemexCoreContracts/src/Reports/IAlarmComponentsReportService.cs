using Selsatia.Sollemex.Core.Contracts.Buildings;

namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Adds report rows for the alarm components of a location to the shared list of report
    /// sources.
    /// </summary>
    public interface IAlarmComponentsReportService
    {
        /// <summary>
        /// Adds the specified alarm element to the components report.
        /// </summary>
        /// <param name="child">The element</param>
        /// <param name="components">The src of the report</param>
        void Add(ILocationModel child, IList<IGenericReportSource> components);
    }
}
