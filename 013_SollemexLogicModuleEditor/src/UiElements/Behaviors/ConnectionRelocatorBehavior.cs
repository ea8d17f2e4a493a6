/*
 * Lets the user drag an existing connection end to a new port. The behavior finds the
 * ConnectionRelocatorThumb for its element and subscribes weakly to the thumb's three drag events.
 * Drag start passes the connection point at the fixed end to the data context's
 * StartDragConnection. Each drag delta hit-tests the diagram under the mouse and flags the port
 * shape being hovered. Drag completion calls CancelDragConnection on the diagram surface's data
 * context. The field oldCtx carries the hovered port from one delta to the next, so its IsDragOver
 * flag can be cleared before a new one is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Selsatia.Sollemex.Interactivity;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    public class ConnectionRelocatorBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Port data context flagged IsDragOver by the latest delta. It is null when the last hit
        /// test found no port or the port had no IConnectionDragSupport context.
        /// </summary>
        private IConnectionDragSupport oldCtx;

        private ConnectionRelocatorThumb thumb;

        protected override void OnAttached()
        {
            thumb = UiHelper.GetVisualParent<ConnectionRelocatorThumb>(AssociatedObject);

            // Without a thumb no handler is attached, so the behavior stays inert.
            if (thumb == null) 
                return;

            WeakEventManager<ConnectionRelocatorThumb, DragStartedEventArgs>.AddHandler(thumb, "DragStarted", ThumbOnDragStarted);
            WeakEventManager<ConnectionRelocatorThumb, DragDeltaEventArgs>.AddHandler(thumb, "DragDelta", ThumbOnDragDelta);
            WeakEventManager<ConnectionRelocatorThumb, DragCompletedEventArgs>.AddHandler(thumb, "DragCompleted", ThumbOnDragCompleted);

            base.OnAttached();
        }

        private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs dragCompletedEventArgs)
        {
            var diagram = UiHelper.GetVisualParent<DiagramSurface>(thumb);

            if (diagram == null)
                return;

            var dctx = diagram.DataContext as IDiagramDragSupport;

            if (dctx == null)
                return;

            dctx.CancelDragConnection();
        }

        private void ThumbOnDragDelta(object sender, DragDeltaEventArgs dragDeltaEventArgs)
        {
            // The previous hover is cleared first, so at most one port is flagged at a time, even
            // after the mouse has left every port.
            if (oldCtx != null)
            {
                oldCtx.IsDragOver = false;
                oldCtx = null;
            }

            var diagram = UiHelper.GetVisualParent<DiagramSurface>(thumb);

            if (diagram == null)
                return;

            // Caps the hit test. Each hit not inside a port shape decrements it, so the 8th such
            // hit returns Stop and no more than 8 results are examined.
            var maxHits = 8;

            PortConnectionPointShape shape = null;

            VisualTreeHelper.HitTest(diagram,
                null, x =>
                {
                    shape = UiHelper.GetVisualParent<PortConnectionPointShape>(2, x.VisualHit);
                    if (shape != null || --maxHits <= 0)
                        return HitTestResultBehavior.Stop;

                    return HitTestResultBehavior.Continue;
                }, new PointHitTestParameters(Mouse.GetPosition(diagram)));

            if (shape == null)
                return;

            var ctx = shape.DataContext as IConnectionDragSupport;

            if (ctx != null)
                ctx.IsDragOver = true;

            oldCtx = ctx;
        }

        private void ThumbOnDragStarted(object sender, DragStartedEventArgs dragStartedEventArgs)
        {
            // The point kept is the end opposite the moving one. When the destination moves, the
            // drag starts from FromConnectionPoint; otherwise it starts from ToConnectionPoint.
            var fon = thumb.MovingEnd == ConnectionEnd.Destination
                ? thumb.ConnectionElement.Connection.FromConnectionPoint
                : thumb.ConnectionElement.Connection.ToConnectionPoint;

            var cds = fon as IConnectionDragSupport;

            if (cds == null)
                return;

            var dctx = AssociatedObject.DataContext as IDiagramDragSupport;

            if (dctx != null)
                dctx.StartDragConnection(cds);
        }
    }
}
