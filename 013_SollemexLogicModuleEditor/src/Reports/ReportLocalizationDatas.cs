/*
 * Exposes localized header texts to Telerik report expressions as user functions in the Resources
 * namespace, so report items can call them, for example as Resources.NodeHeader(). Each function
 * returns a resource string at the time the report evaluates it.
 */
namespace Sollemex.LogicModule.Editor.Reports
{
    using Telerik.Reporting.Expressions;

    public static class ReportLocalizationDatas
    {
        [Function(Category = "PropertiesHeader", Namespace = "Resources", Description = "PropertiesHeader")]
        public static string PropertiesHeader()
        {
            // Unlike the other headers, this text comes from the shared Selsatia.Sollemex resource
            // set rather than this editor's own Properties.Resources.
            return Selsatia.Sollemex.Resources.Resources.Properties;
        }

        [Function(Category = "NodeHeader", Namespace = "Resources", Description = "NodeHeader")]
        public static string NodeHeader()
        {
            return Properties.Resources.Node;
        }

        [Function(Category = "NodesHeader", Namespace = "Resources", Description = "NodesHeader")]
        public static string NodesHeader()
        {
            return Properties.Resources.Nodes;
        }

        [Function(Category = "LogicNodesReportHeader", Namespace = "Resources", Description = "LogicNodesReportHeader")]
        public static string LogicNodesReportHeader()
        {
            return Properties.Resources.LogicNodesReportHeader;
        }

        [Function(Category = "LogicDiagramReportHeader", Namespace = "Resources", Description = "LogicDiagramReportHeader")]
        public static string LogicDiagramReportHeader()
        {
            return Properties.Resources.LogicDiagramReportHeader;
        }
    }
}
