/*
 * Pairs a report's parameter values, keyed by name, with the object the report binds to; both are
 * fixed at construction.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.Reports;

    public class ReportData : IReportData
    {
        #region Constructors and Destructors

        /// <summary>
        /// Neither argument is checked, so null is stored as given.
        /// </summary>
        public ReportData(IDictionary<string, object> reportParameter, object data)
        {
            this.Reportparameter = reportParameter;
            this.Data = data;
        }

        #endregion

        #region Public Properties

        public object Data { get; }

        public IDictionary<string, object> Reportparameter { get; }

        #endregion
    }
}
