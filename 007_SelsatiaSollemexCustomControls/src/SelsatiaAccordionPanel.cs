/*
 * Stacks child elements vertically and lets one chosen child take whatever height is left over.
 * Measuring gives each child only the height that earlier children have not claimed. It then
 * reports the widest child and the sum of all child heights. Arranging places the children before
 * the fill child downward from the top and those after it upward from the bottom, so the last
 * child sits at the bottom edge. The fill child then gets the gap between them, and without a
 * ChildToFill the last child fills.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaAccordionPanel : Panel
    {
        /// <summary>
        /// AffectsMeasure means that changing the fill child schedules a new measure pass, which is
        /// followed by a new arrange pass.
        /// </summary>
        public static readonly DependencyProperty ChildToFillProperty = DependencyProperty.Register("ChildToFill", typeof(UIElement), typeof(SelsatiaAccordionPanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public UIElement ChildToFill
        {
            get { return (UIElement)GetValue(ChildToFillProperty); }
            set { SetValue(ChildToFillProperty, value); }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var children = InternalChildren;
            var count = children.Count;

            // IndexOf yields -1 when the element is not a child of this panel, and count - 1 is -1
            // for an empty panel; in both cases no child is arranged.
            var splitIndex = ChildToFill is null ? count - 1 : children.IndexOf(ChildToFill);
            var offsetAccu = 0.0;
            // The whole panel area stays the fill area until the first loop reaches the fill
            // child.
            var fillRect = new Rect(0, 0, arrangeSize.Width, arrangeSize.Height);
            if (splitIndex != -1)
            {
                // Arrange all elements above the ChildToFill.
                
                for (var i = 0; i < splitIndex + 1; i++)
                {
                    var element = children[i];
                    if (element is not null)
                    {
                        var desiredSize = element.DesiredSize;
                        var rect = new Rect(
                            0,
                            offsetAccu,
                            System.Math.Max(0.0, arrangeSize.Width),
                            System.Math.Max(0.0, arrangeSize.Height - offsetAccu));
                        // Example with height 300 and children of desired heights 40, fill, 30,
                        // 20: the first child gets y 0 to 40, and the fill child is first given y
                        // 40 with height 260.
                        if (i < splitIndex)
                        {
                            rect.Height = desiredSize.Height;
                            offsetAccu += desiredSize.Height;
                            element.Arrange(rect);
                        }
                        else
                        {
                            fillRect = rect;
                        }
                    }
                }

                // Reset so that the second loop counts the height used up from the bottom edge.
                offsetAccu = 0.0;

                // Arrange all elements below the ChildToFill from the bottom of the panel.
                for (var i = count - 1; i > splitIndex; i--)
                {
                    var element = children[i];
                    if (element is not null)
                    {
                        var desiredSize = element.DesiredSize;
                        // Continuing the example, the 20 child is placed at y 280 and the 30 child
                        // at y 250, which leaves offsetAccu at 50 and the fill child at height
                        // 210.
                        var rect = new Rect(
                            0,
                            arrangeSize.Height - offsetAccu - desiredSize.Height,
                            System.Math.Max(0.0, arrangeSize.Width),
                            System.Math.Max(0.0, desiredSize.Height));
                        element.Arrange(rect);
                        offsetAccu += desiredSize.Height;
                    }
                }

                // Reduce the space for the ChildToFill-element by the size of panels below it.
                fillRect.Height = System.Math.Max(0.0, fillRect.Height - offsetAccu);

                // Arrange the ChildToFill-element with the remaining outer space.
                InternalChildren[splitIndex].Arrange(fillRect);
            }

            // The panel always claims the full size it was offered, however much its children
            // used.
            return arrangeSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var children = InternalChildren;

            var width = 0.0;
            var widthNonFill = 0.0;

            var heightNonFill = 0.0;
            var heightFill = 0.0;


            // Every child is measured the same way; the fill child gets no special treatment in
            // this pass.
            for (int i = 0, count = children.Count; i < count; i++)
            {
                var element = children[i];
                if (element is not null)
                {
                    // Create a constraint size for the measurement.
                    // The values should not be negative.

                    var childConstraint = new Size(System.Math.Max(0.0, constraint.Width - widthNonFill), System.Math.Max(0.0, constraint.Height - heightNonFill));

                    // The available height shrinks by what earlier children wanted. With height
                    // 100 and a first child wanting 40, the next child is offered 60.
                    element.Measure(childConstraint);

                    var desiredSize = element.DesiredSize;

                    width = System.Math.Max(width, widthNonFill + desiredSize.Width);
                    heightNonFill += desiredSize.Height;
                }
            }

            width = System.Math.Max(width, widthNonFill);

            // The desired height is the sum of all child heights, so the panel asks for enough
            // room to show every child at its wanted size.
            return new Size(width, System.Math.Max(heightFill, heightNonFill));
        }
    }
}
