/*
 * Focuses the attached element whenever the right mouse button goes down inside WorkScope, or
 * inside the element itself when WorkScope is unset.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class RightMouseButtonAutoFocusBehavior : Behavior<UIElement>
    {
        public static readonly DependencyProperty WorkScopeProperty = DependencyProperty.Register(
            "WorkScope", typeof(UIElement),
            typeof(RightMouseButtonAutoFocusBehavior));

        public UIElement WorkScope
        {
            get { return (UIElement)GetValue(WorkScopeProperty); }
            set { SetValue(WorkScopeProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            (WorkScope ?? AssociatedObject).PreviewMouseRightButtonDown += (sender, args) =>
            {
                // WorkScope was read once at attach time, so setting it later does not move this
                // handler.
                AssociatedObject.Focus();
            };
        }
    }
}
