/*
 * Raises LostFocus on the element that holds keyboard focus whenever a mouse button is pressed on
 * the attached element. The event is only raised and focus itself does not move, so LostFocus
 * handlers run while focus stays in place.
 */
using System.Windows;
using Mindscape.WpfDiagramming;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    class RaiseEventBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            WeakEventManager<UIElement, MouseButtonEventArgs>.AddHandler(AssociatedObject, "PreviewMouseDown", AssociatedObjectPreviewMouseDown);
        }


        private void AssociatedObjectPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.FocusedElement != null)
            {
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
            }
        }
    }
}
