namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    /// <summary>Allows automatic scrolling of a <see cref="ScrollViewer"/> when dragging within the control.</summary>
    public class ScrollOnDragBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// Last vertical drag position, used to skip repeated DragOver events at the same height.
        /// </summary>
        private double oldPosition;

        public static readonly DependencyProperty ScrollMarginProperty =
            DependencyProperty.Register("ScrollMargin", typeof(double), typeof(ScrollOnDragBehavior), new PropertyMetadata(25.0));

        /// <summary>Size of the margin in which scrolling is performed.</summary>
        /// <remarks>Automatic scrolling happens when the drag position ends in this margin. The value must be higher than 0.0</remarks>
        public double ScrollMargin
        {
            get { return (double)GetValue(ScrollMarginProperty); }
            set { this.SetValue(ScrollMarginProperty, value); }
        }

        public static readonly DependencyProperty ScrollStepSizeProperty =
            DependencyProperty.Register("ScrollStepSize", typeof(double), typeof(ScrollOnDragBehavior), new PropertyMetadata(10.0));

        /// <summary>The size of the scrolling step.</summary>
        /// <remarks>The value must be higher than 0.0</remarks>
        public double ScrollStepSize
        {
            get { return (double)GetValue(ScrollStepSizeProperty); }
            set { this.SetValue(ScrollStepSizeProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.DragOver += this.DraggingOverAssociatedObject;
        }

        private void DraggingOverAssociatedObject(object sender, DragEventArgs e)
        {
            if (this.AssociatedObject == null)
            {
                return;
            }

            // Measured relative to the ScrollViewer, not its content, so the margins are the
            // visible viewport edges.
            var positionInScrollViewer = e.GetPosition(this.AssociatedObject);

            // Check if drag position changes to prevent unexpected jumps due to flooding of DragOver events.
            if (positionInScrollViewer.Y.Equals(this.oldPosition))
            {
                return;
            }

            this.oldPosition = positionInScrollViewer.Y;

            // Example with ScrollMargin 25 and ViewportHeight 400: Y up to 25 scrolls up, Y from
            // 375 scrolls down, and anything between does nothing. Each step moves ScrollStepSize,
            // clamped to 0 at the top and ScrollableHeight at the bottom.
            if (positionInScrollViewer.Y <= this.ScrollMargin)
            {
                // scroll up
                this.AssociatedObject.ScrollToVerticalOffset(Math.Max(this.AssociatedObject.VerticalOffset - this.ScrollStepSize, 0));
            }
            else if (this.AssociatedObject.ViewportHeight - positionInScrollViewer.Y <= this.ScrollMargin)
            {
                // scroll down
                this.AssociatedObject.ScrollToVerticalOffset(Math.Min(this.AssociatedObject.VerticalOffset + this.ScrollStepSize, this.AssociatedObject.ScrollableHeight));
            }
        }
    }
}
