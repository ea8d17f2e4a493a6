/*
 * Selects a data template for diagram connection points that lie on one configured Edge.
 */
using System.Windows;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;

namespace Sollemex.LogicModule.Editor.Contracts.Internal
{
    public class ConnectionPointEdgeTemplate : IDataTemplateMatcher
    {
        #region IDataTemplateMatcher Members

        public DataTemplate Template { get; set; }

        public Edge Edge { get; set; }

        public bool Matches(object item)
        {
            var connectionPoint = item as IDiagramConnectionPoint;
            // An item that is not an IDiagramConnectionPoint never matches, whatever Edge is set
            // to.
            return connectionPoint != null && connectionPoint.Edge == Edge;
        }

        #endregion
    }
}
