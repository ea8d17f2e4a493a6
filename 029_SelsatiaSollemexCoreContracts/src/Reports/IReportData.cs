namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    using System.Collections.Generic;

    /// <summary>
    /// The report data
    /// </summary>
    public interface IReportData
    {
        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        IDictionary<string, object> Reportparameter { get; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        object Data { get; }
    }
}
