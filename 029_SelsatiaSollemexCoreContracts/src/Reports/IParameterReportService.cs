using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    /// <summary>
    /// This interface can be used to add parameters to a report
    /// </summary>
    public interface IParameterReportService
    {
        /// <summary>
        /// Determines if an report source which references the host contains values which can be added
        /// </summary>
        /// <param name="parameterHost">The parameter host.</param>
        /// <param name="syriTroActive">if set to <c>true</c> [selsatia one active].</param>
        /// <returns>
        ///     <c>true</c> if [can add] [the specified parameter host]; otherwise, <c>false</c>.
        /// </returns>
        bool CanAdd(IParameterHostBaseModel parameterHost, bool syriTroActive = false);

        /// <summary>
        /// Adds the specified parameter host.
        /// </summary>
        /// <param name="parameterHost">The parameter host.</param>
        /// <param name="right">The right.</param>
        /// <param name="headerName">Name of the header.</param>
        /// <param name="withBlankLine">if set to <c>true</c> [with blank line].</param>
        /// <param name="groupLevel">The group level.</param>
        /// <param name="syriTroActive">if set to <c>true</c> [selsatia one active].</param>
        void Add(IParameterHostBaseModel parameterHost, IList<IReportValueDataSource> right, string headerName, bool withBlankLine, int groupLevel = 0, bool syriTroActive = false);
    }
}
