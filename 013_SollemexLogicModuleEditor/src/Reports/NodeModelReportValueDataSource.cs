/*
 * Adapts a factory-created IReportValueDataSource and adds input and visibility flags for the
 * report. Value, IsGroup, GroupLevel and IsNull are copied from, or delegate to, the created
 * source.
 */
namespace Sollemex.LogicModule.Editor.Reports
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Reports;

    public class NodeModelReportValueDataSource
            : IReportValueDataSource
    {
        private readonly Predicate<string> isNull;
        public NodeModelReportValueDataSource(string value, bool isInput, bool isVisible, IReportValueDataSourceFactory reportValueDataSourceFactory, int groupLevel = 0)
        {
            // If the factory returns null, Value is null, IsGroup is false, GroupLevel is 0, and
            // IsNull returns true for any argument.
            var neValue = reportValueDataSourceFactory.Create(value, groupLevel);
            this.Value = neValue?.Value;
            this.IsGroup = neValue?.IsGroup ?? false;
            this.GroupLevel = neValue?.GroupLevel ?? 0;
            // The lambda captures neValue, so IsNull keeps asking the factory-created source for
            // the whole lifetime of this object.
            this.isNull = v => neValue?.IsNull(v) ?? true;

            this.IsInput = isInput;
            this.IsVisible = isVisible;
        }

        public NodeModelReportValueDataSource(string value, string value2, bool isInput, bool isVisible, IReportValueDataSourceFactory reportValueDataSourceFactory, int groupLevel = 0)
            : this(value, isInput, isVisible, reportValueDataSourceFactory, groupLevel)
        {
            // This second factory call is used only to get Value2. Value, IsGroup, GroupLevel and
            // IsNull still come from the single-value creation done in the chained constructor.
            var newValue = reportValueDataSourceFactory.Create(value, value2, groupLevel);
            this.Value2 = newValue?.Value2;
        }

        public bool IsInput { get; set; }

        public bool IsVisible { get; set; }

        public string Value { get; }

        public string Value2 { get; }

        public bool IsGroup { get; }

        public int GroupLevel { get; }

        public bool IsNull(string value)
        {
            return this.isNull(value);
        }
    }
}
