/*
 * Holds one report row: Value, a Value2 with a fallback, and a group level. IsGroup is true only
 * at level 1.
 */
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources
{
    public class ReportValueDataSource : IReportValueDataSource
    {
        /// <summary>
        /// null, null cannot match the int overload, so this resolves to the full constructor with
        /// alternative "". Value ends up null and Value2 "".
        /// </summary>
        public ReportValueDataSource() : this(null, null)
        {
        }

        /// <summary>
        /// This constructor passes null as the alternative, so Value2 ends up null.
        /// </summary>
        public ReportValueDataSource(string value, int groupLevel = 0) : this(value, null, groupLevel, null)
        {
        }

        public ReportValueDataSource(string value, string value2, int groupLevel = 0, string alternativeValue2 = "")
        {
            Value = value;
            // A null or whitespace value2 is replaced by the alternative. Value2 "  " with
            // alternative "-" gives "-".
            Value2 = string.IsNullOrWhiteSpace(value2) ? alternativeValue2 : value2;
            // Level 2 gives GroupLevel 2 but IsGroup false.
            IsGroup = groupLevel.Equals(1);
            GroupLevel = groupLevel;
        }
        public string Value { get; set; }
        public string Value2 { get; set; }
        public bool IsGroup { get; }
        public int GroupLevel { get; }

        public bool IsNull(string value) => string.IsNullOrWhiteSpace(value);

        public override string ToString()
        {
            // Null parts become empty text, so Value "A" with Value2 null gives "A ".
            return Value + " " + Value2;
        }
    }
}
