/*
 * Moves keyboard focus to the behavior's element when the shared FocusCommand runs. The most
 * recently attached instance becomes the static target. Running the command latches a request in
 * an auto-reset event and asks that target to focus, and a request made before loading is consumed
 * when the element loads. After a successful focus, derived classes get OnGotFocus, and
 * OnLostFocus the next time the element loses focus.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Input;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public class PullFocusBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Setting this attached property on any element replaces the single static predicate
        /// behind the command's CanExecute. A null value is ignored, so the last non-null value
        /// wins for all instances.
        /// </summary>
        public static readonly DependencyProperty CanFocus =
          DependencyProperty.RegisterAttached("CanFocus", typeof(Func<bool>), typeof(PullFocusBehavior),
            new UIPropertyMetadata(OnCanFocusPropertyChanged));

        private static readonly ICommand FocusCommandField = new RelayCommand(
            o => OnFocusCommand(), o => CanFocusFunc(), false);
        /// <summary>
        /// Pending-focus latch: the command sets it and the first successful WaitOne(0) in
        /// PullFocus clears it, so one request focuses at most once.
        /// </summary>
        private static readonly AutoResetEvent FocusEvent = new AutoResetEvent(false);
        private static Func<bool> canFocusFunc = () => true;

        /// <summary>
        /// The last attached instance; the command focuses only this one.
        /// </summary>
        private static PullFocusBehavior singleton;

        public static ICommand FocusCommand
        {
            get { return FocusCommandField; }
        }

        private static Func<bool> CanFocusFunc
        {
            get { return canFocusFunc; }
        }

        public static Func<bool> GetCanFocus(DependencyObject d)
        {
            return (Func<bool>)d.GetValue(CanFocus);
        }

        public static void SetCanFocus(DependencyObject d, Func<bool> value)
        {
            d.SetValue(CanFocus, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // Clearing first removes any leftover Loaded or LostFocus handlers before registering
            // again.
            UnregisterAttachedElement();
            RegisterAttachedElement();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            UnregisterAttachedElement();
        }

        protected virtual void OnGotFocus()
        {
        }

        protected virtual void OnLostFocus()
        {
        }

        private static void OnCanFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newFunc = e.NewValue as Func<bool>;
            if (newFunc != null)
            {
                canFocusFunc = newFunc;
            }
        }

        private static void OnFocusCommand()
        {
            FocusEvent.Set();

            if (singleton != null)
            {
                singleton.PullFocus();
            }
        }

        private void AttachedElementLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Loaded -= AttachedElementLoaded;
            PullFocus();
        }

        private void RegisterAttachedElement()
        {
            if (AssociatedObject.IsLoaded)
            {
                PullFocus();
            }
            else
            {
                AssociatedObject.Loaded += AttachedElementLoaded;
            }

            // Assigned after the load check, so a pull made during registration runs on this
            // instance directly rather than through the command.
            singleton = this;
        }

        private void UnregisterAttachedElement()
        {
            // The shared target is cleared only when this instance holds it, so a newer
            // instance keeps its registration.
            if (singleton == this)
            {
                singleton = null;
            }
            if (AssociatedObject != null)
            {
                AssociatedObject.Loaded -= AttachedElementLoaded;
                AssociatedObject.LostFocus -= AttachedElementOnLostFocus;
            }
        }

        private void AttachedElementOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unhooks itself so OnLostFocus fires once per successful pull, and the next pull
            // hooks it again.
            AssociatedObject.LostFocus -= AttachedElementOnLostFocus;
            OnLostFocus();
        }

        private void PullFocus()
        {
            // The request stays latched while the element is not loaded, because WaitOne is
            // checked last and is not consumed for nothing.
            if (AssociatedObject != null && AssociatedObject.IsLoaded && FocusEvent.WaitOne(0))
            {
                AssociatedObject.Focus();
                OnGotFocus();
                AssociatedObject.LostFocus += AttachedElementOnLostFocus;
            }
        }
    }
}
