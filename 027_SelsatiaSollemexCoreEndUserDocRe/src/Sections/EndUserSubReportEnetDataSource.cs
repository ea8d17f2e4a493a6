using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    //Must not be internal for Telerik report access
    public class EndUserSubReportEnetDataSource : EndUserSubReportDataSourceBase
    {
        /// <summary>
        /// One line per function of the project that is switched over an eNet channel.
        /// </summary>
        public IList<GenericStringDataSource> EnetFunctions { get; set; }
    }
}
