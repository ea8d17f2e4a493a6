/*
 * Focuses the attached element when a shared focus request names it. The request comes from an
 * IFocusSelectionBuffer taken from the service locator. A change to the buffer's Id, the element's
 * Loaded event and a DataContext change each queue a focus attempt at Background priority. The
 * attempt focuses the element only when it is enabled and its ElementName equals the buffer's
 * ElementName. It then queues clearing the buffer's ElementName, so the request is spent.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Microsoft.Practices.ServiceLocation;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class FocusBehavior : Behavior<FrameworkElement>, IWeakEventListenerHost
    {
        public static readonly DependencyProperty ElementNameProperty =
            DependencyProperty.Register("ElementName", typeof(string), typeof(FocusBehavior));

        /// <summary>
        /// Set in OnAttached; the focus methods read it without a null check.
        /// </summary>
        private IFocusSelectionBuffer focusSelectionBuffer;

        public WeakEventListenerCollection WeakEventListenerCollection { get; private set; }

        public string ElementName
        {
            get { return (string)GetValue(ElementNameProperty); }
            set { SetValue(ElementNameProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            focusSelectionBuffer = ServiceLocator.Current.GetInstance<IFocusSelectionBuffer>();

            // Created before the observer below is registered with this behavior as its host.
            WeakEventListenerCollection = new WeakEventListenerCollection();
            PropertyObserverFactory
                .CreateStatic(focusSelectionBuffer, PropertyNameResolver.GetPropertyName<IFocusSelectionBuffer>(f => f.Id),
                    _ =>
                    {
                        FocusElementDispatched();
                    })
                .Register(this);

            AssociatedObject.Loaded += UserControlLoaded;
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= UserControlLoaded;
            AssociatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;

            base.OnDetaching();
        }

        private void FocusElement()
        {
            // AssociatedObject can be null by the time the queued call runs, once the behavior has
            // detached.
            if (AssociatedObject != null && AssociatedObject.IsEnabled && ElementName == focusSelectionBuffer.ElementName)
            {
                Focus();
            }
        }

        private void Focus()
        {
            AssociatedObject.Focus();

            // The name is cleared in a later dispatcher pass rather than at once, so the request
            // is spent only after this focus.
            Dispatch.Action(() => { focusSelectionBuffer.ElementName = null; }, DispatcherPriority.Background);
        }

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FocusElementDispatched();
        }

        private void FocusElementDispatched()
        {
            Dispatch.Action(FocusElement, DispatcherPriority.Background);
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            FocusElementDispatched();
        }
    }
}
