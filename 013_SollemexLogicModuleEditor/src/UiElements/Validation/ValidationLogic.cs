/*
 * Decides whether a dragged connection end may be dropped on a target.
 * ValidatingConnectionRelocator hands the diagram library's CanRelocateConnection check to
 * ValidationLogic.ValidateConnection. A drop is refused onto a connection, onto a point already
 * linked to the source in either direction, and onto a point whose data is not a
 * LogicPortViewModel allowing drag. A missing target, diagram or target point is allowed.
 * ValidatePageResult separately holds graphs and an error count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LogicModule.Engine.Core.LogicPageModel;
using Sollemex.LogicModule.Editor.ViewModels;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;
using Mindscape.WpfDiagramming.FlowDiagrams;

namespace Sollemex.LogicModule.Editor.UiElements.Validation
{
    public class ValidatePageResult
    {
        public ValidatePageResult(IList<LogicGraph> graphs)
        {
            Graphs = graphs;
        }
        public IList<LogicGraph> Graphs { get; private set; }
        public int ErrorCount { get; set; }
        /// <summary>
        /// True only while ErrorCount is exactly zero.
        /// </summary>
        public bool Valid { get { return ErrorCount == 0; } }
    }

    internal class ValidatingConnectionRelocator : DefaultDiagramConnectionRelocator
    {
        public override bool CanRelocateConnection(IDiagramModel diagram, IDiagramConnection connection,
            IDiagramConnectionPoint connectionPoint, ConnectionDropTarget dropTarget)
        {
            return ValidationLogic.ValidateConnection(connectionPoint, dropTarget, diagram);
        }
    }

    public static class ValidationLogic
    {
        /// <summary>
        /// Dragging connections over Program- and Method-Port-Shapes should be possible for Ports only
        /// </summary>
        public static bool ValidateConnection(IDiagramConnectionPoint connectionPoint, ConnectionDropTarget dropTarget,
            IDiagramModel diagram)
        {
            if (dropTarget == null || diagram == null)
                return true;

            var sourcePoint = connectionPoint;

            var destinationPoint = dropTarget.ConnectionPoint;

            if (destinationPoint == null)
                return true;

            if (dropTarget.Connectable is FlowDiagramConnection)
                return false;

            // Both directions are checked, so an existing connection from A to B blocks any drop
            // that would link A and B, whichever of them is the source.
            if (diagram.Connections.Cast<IDiagramConnection>()
                .Any(x => x.FromConnectionPoint == sourcePoint && x.ToConnectionPoint == destinationPoint) 
                || diagram.Connections.Cast<IDiagramConnection>()
                .Any(x => x.FromConnectionPoint == destinationPoint && x.ToConnectionPoint == sourcePoint)) 
                return false;

            var lpvm = destinationPoint.Data as LogicPortViewModel;

            return lpvm != null && lpvm.IsDragAllowed;
        }
    }
}
