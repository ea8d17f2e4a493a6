/*
 * Turns a press-and-move on a port into a connection drag and keeps the port and diagram view
 * models informed. A press records the pointer position relative to the main window, while a
 * double click clears it and runs DoubleClick instead. Once the pointer moves more than one unit
 * with the button held, StartDragging raises a synthetic mouse-down for the parent
 * ConnectionPointThumb. The thumb's drag events, wired once on Loaded, start the connection, flag
 * the port under the pointer as a drop target and cancel the diagram drag at the end. Mouse enter
 * and leave copy IsMouseOver to a DataContext that implements IMouseOver.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;

namespace Sollemex.LogicModule.Editor.UiElements
{
    public class PortConnectionPointShape : Decorator
    {
        public static readonly DependencyProperty DoubleClickProperty = DependencyProperty.Register(
            "DoubleClick",
            typeof(ICommand),
            typeof(PortConnectionPointShape),
            new PropertyMetadata(null));

        /// <summary>
        /// True from StartDragging until the thumb reports completion or the next press arrives.
        /// While it is true, mouse moves go to the base handler.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// The port view model found under the pointer on the last drag delta. Its IsDragOver is
        /// cleared at the start of the next delta.
        /// </summary>
        private IConnectionDragSupport oldCtx;
        private IConnectionDragSupport portDataContext;
        private Point? startPoint;
        private ConnectionPointThumb thumb;

        public PortConnectionPointShape()
        {
            Loaded += OnAttach;
        }

        public ICommand DoubleClick
        {
            get
            {
                return (ICommand)GetValue(DoubleClickProperty);
            }
            set
            {
                SetValue(DoubleClickProperty, value);
            }
        }

        public void InjectMouseDown(MouseButtonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (!isDragging)
            {
                startPoint = e.GetPosition(Application.Current.MainWindow);
                if (e.ClickCount == 2)
                {
                    startPoint = null;
                    if (DoubleClick != null)
                    {
                        DoubleClick.Execute(null);
                    }
                }
                // Marking the preview press handled also marks the paired bubbling mouse-down as
                // handled, so elements above do not treat the plain press as a drag start.
                // StartDragging later raises a fresh mouse-down.
                e.Handled = true;
            }

            // Cleared on every press, whichever branch ran, so a drag flag left over from an
            // earlier gesture does not swallow later moves.
            isDragging = false;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            var mouseOver = DataContext as IMouseOver;
            if (mouseOver != null)
            {
                mouseOver.IsMouseOver = IsMouseOver;
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            var mouseOver = DataContext as IMouseOver;
            if (mouseOver == null)
            {
                return;
            }

            mouseOver.IsMouseOver = IsMouseOver;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            InjectMouseDown(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (!isDragging)
            {
                if (startPoint.HasValue)
                {
                    Point mousePos = e.GetPosition(Application.Current.MainWindow);
                    Vector diff = startPoint.Value - mousePos;
                    // Example: with a start of (100,100), a pointer at (101,100.5) does nothing,
                    // while (102,100) starts the drag. A move without the left button also
                    // returns, but it keeps startPoint.
                    if (e.LeftButton != MouseButtonState.Pressed ||
                                                    (Math.Abs(diff.X) <= 1 &&
                                                     Math.Abs(diff.Y) <= 1))
                    {
                        return;
                    }

                    StartDragging();
                }
            }
            else
            {
                base.OnPreviewMouseMove(e);
            }
        }

        private void OnAttach(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unsubscribing first means the thumb handlers are added only once, even if Loaded
            // fires again.
            Loaded -= OnAttach;
            thumb = this.GetVisualParent<ConnectionPointThumb>();
            portDataContext = DataContext as IConnectionDragSupport;
            if (thumb != null)
            {
                thumb.DragStarted += ThumbOnDragStarted;
                thumb.DragDelta += ThumbOnDragDelta;
                thumb.DragCompleted += ThumbOnDragCompleted;
            }
        }

        private void StartDragging()
        {
            isDragging = true;
            // Raised from this element for the left button, so it bubbles to the ancestors,
            // including the thumb, as a new press.
            RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = MouseDownEvent });
        }

        private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs dragCompletedEventArgs)
        {
            isDragging = false;
            var diagram = this.GetVisualParent<DiagramSurface>();
            var ctx = diagram?.DataContext as IDiagramDragSupport;
            ctx?.CancelDragConnection();
        }

        private void ThumbOnDragDelta(object sender, DragDeltaEventArgs dragDeltaEventArgs)
        {
            if (oldCtx != null)
            {
                oldCtx.IsDragOver = false;
            }

            DiagramSurface diagram = this.GetVisualParent<DiagramSurface>();
            if (diagram == null)
            {
                return;
            }

            PortConnectionPointShape shape =
                diagram.InputHitTest(Mouse.GetPosition(diagram)).GetVisualParent<PortConnectionPointShape>();
            if (shape == null)
            {
                return;
            }

            var ctx = shape.DataContext as IConnectionDragSupport;
            oldCtx = ctx;
            if (ctx != null && shape != this)
            {
                ctx.IsDragOver = true;
            }
        }

        private void ThumbOnDragStarted(object sender, DragStartedEventArgs dragStartedEventArgs)
        {
            // The port is told first, and then the diagram view model receives it as the source of
            // the connection.
            portDataContext?.StartDragConnection();
            var diagram = this.GetVisualParent<DiagramSurface>();
            var ctx = diagram?.DataContext as IDiagramDragSupport;
            ctx?.StartDragConnection(portDataContext);
        }
    }
}
