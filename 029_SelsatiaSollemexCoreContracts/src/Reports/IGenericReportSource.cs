namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines the base implementation of a report.
    /// </summary>
    public interface IGenericReportSource
    {
        /// <summary>
        /// Gets the left part of the report
        /// </summary>
        IList<IReportValueDataSource> Left { get; }

        /// <summary>
        /// Gets the right side of the report
        /// </summary>
        IList<IReportValueDataSource> Right { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [is grey].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is grey]; otherwise, <c>false</c>.
        /// </value>
        bool IsGrey { get; set; }
    }
}
