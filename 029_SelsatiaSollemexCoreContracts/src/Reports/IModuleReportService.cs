namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Report descriptions provided by a module.
    /// </summary>
    public interface IModuleReportService
    {
        /// <summary>
        /// Gets the report information.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IReportInformation> GetModuleReportInformation();
    }
}
