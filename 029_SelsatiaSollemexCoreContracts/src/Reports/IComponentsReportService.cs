namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    
    /// <summary>
    /// Adds report rows for a location's components to the shared list. The SyriTro flag
    /// changes which components are added.
    /// </summary>
    public interface IComponentsReportService
    {
        /// <summary>
        /// Adds the specified locatuion to the components report.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="isSyriTro"></param>
        /// <param name="components">The components.</param>
        void Add(ILocationModel child, bool isSyriTro, IList<IGenericReportSource> components);
    }
}
