/*
 * Brings a diagram connection to the front while it is hovered or selected, then returns it to its
 * earlier z-order. On attach the behavior finds the DiagramConnectionElement, records its ZIndex
 * and subscribes weakly to its selection and mouse events. Hover and selection both raise the
 * element to int.MaxValue. Leaving with the mouse restores the stored value only when the
 * connection is not selected, while unselecting always restores it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Selsatia.Sollemex.Interactivity;
using Mindscape.WpfDiagramming.Foundation;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    public class DiagramConnectionBehavior : Behavior<Canvas>
    {
        private DiagramConnectionElement parent;

        /// <summary>
        /// Last ZIndex read below int.MaxValue. A raised value is never stored here, so this holds
        /// the value to go back to.
        /// </summary>
        private int zindex;

        protected override void OnAttached()
        {
            base.OnAttached();

            parent = UiHelper.GetVisualParent<DiagramConnectionElement>(AssociatedObject);
            if (parent == null)
                return;

            StoreZIndex();

            WeakEventManager<DiagramConnectionElement, RoutedEventArgs>.AddHandler(parent, "Selected", ParentOnSelected);
            WeakEventManager<DiagramConnectionElement, RoutedEventArgs>.AddHandler(parent, "Unselected", ParentOnUnselected);

            WeakEventManager<DiagramConnectionElement, MouseEventArgs>.AddHandler(parent, "MouseEnter", ParentOnMouseEnter);
            WeakEventManager<DiagramConnectionElement, MouseEventArgs>.AddHandler(parent, "MouseLeave", ParentOnMouseLeave);
        }

        private void ParentOnSelected(object sender, RoutedEventArgs routedEventArgs)
        {
            StoreZIndex();
            Panel.SetZIndex(parent, int.MaxValue);
        }

        private void ParentOnUnselected(object sender, RoutedEventArgs routedEventArgs)
        {
            Panel.SetZIndex(parent, zindex);
        }

        private void ParentOnMouseEnter(object sender, MouseEventArgs mouseEventArgs)
        {
            StoreZIndex();
            Panel.SetZIndex(parent, int.MaxValue);
        }

        private void ParentOnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            if (parent.IsSelected == false)
                Panel.SetZIndex(parent, zindex);
        }

        /// <summary>
        /// Example: the stored value is 5 and the element is selected, so it sits at int.MaxValue.
        /// When the mouse then enters, int.MaxValue is read and skipped, and 5 is kept for the
        /// later restore.
        /// </summary>
        private void StoreZIndex()
        {
            var zi = Panel.GetZIndex(parent);
            if (zi != int.MaxValue)
                zindex = zi;
        }
    }
}
