/*
 * Holds one node row of the report as two lists of value data sources. The left entries are
 * created directly by the factory at group level 0. The right entries are wrapped in
 * NodeModelReportValueDataSource, which adds input and visibility flags, and the two-value
 * overload also carries a second value and a group level.
 */
namespace Sollemex.LogicModule.Editor.Reports
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Selsatia.Sollemex.Core.Contracts.Reports;

    public class NodeModelReportSource
    {
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public NodeModelReportSource(IReportValueDataSourceFactory reportFactory)
        {
            this.reportValueDataSourceFactory = reportFactory;
            // The getters are read-only, but the lists themselves can be changed, so callers can
            // still add to or clear them directly.
            this.Left = new List<IReportValueDataSource>();
            this.Right = new List<IReportValueDataSource>();
        }

        public bool IsGrey { get; set; }

        public List<IReportValueDataSource> Left { get; }

        public List<IReportValueDataSource> Right { get; }

        public void AddLeftReportValueDataSource(string value)
        {
            this.Left.Add(this.reportValueDataSourceFactory.Create(value, 0));
        }

        public void AddRightNodeModelReportValueDataSource(string value, bool isInput = false, bool isVisible = true)
        {
            this.Right.Add(new NodeModelReportValueDataSource(value, isInput, isVisible, this.reportValueDataSourceFactory));
        }

        /// <summary>
        /// This overload builds its entry with the two-value constructor, so the entry also gets
        /// Value2. The parameter i is passed on as the group level.
        /// </summary>
        public void AddRightNodeModelReportValueDataSource(string value, string value2, bool isInput, bool isVisible, int i = 0)
        {
            this.Right.Add(new NodeModelReportValueDataSource(value, value2, isInput, isVisible, this.reportValueDataSourceFactory, groupLevel: i));
        }

        public bool RightAny()
        {
            return this.Right.Any();
        }
    }
}
