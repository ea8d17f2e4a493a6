/*
 * Hooks a named event on a target element and, each time it fires, calls the Transition action
 * with CurrentState and NextState. The hookup is made by reflection when Target is assigned, so
 * Input and the states should be set before Target.
 */
namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Interactivity;

    public class TransitionFunction : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(FrameworkElement), typeof(TransitionFunction), new UIPropertyMetadata(TargetPropertyChangedCallBack));

        public BehaviorStates CurrentState { get; set; }

        public BehaviorStates NextState { get; set; }

        public string Input { get; set; }

        public Action<BehaviorStates, BehaviorStates> Transition { get; set; }

        public FrameworkElement Target
        {
            get { return (FrameworkElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Finds the event named by Input on the target's runtime type and subscribes the private
        /// OnInputEvent through a delegate of that event's handler type. OnInputEvent takes plain
        /// EventArgs, so any event whose arguments derive from EventArgs can bind.
        /// </summary>
        private static void TargetPropertyChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is FrameworkElement fe && d is TransitionFunction tf)
            {
                var eventProperty = fe.GetType().GetEvent(tf.Input);
                var methodInfo = tf.GetType().GetMethod("OnInputEvent", BindingFlags.NonPublic | BindingFlags.Instance);
                var d1 = Delegate.CreateDelegate(eventProperty.EventHandlerType, tf, methodInfo);
                eventProperty.AddEventHandler(fe, d1);
            }
        }

        private void OnInputEvent(object sender, EventArgs e)
        {
            // Transition is called directly, so it must be assigned before the event first fires.
            this.Transition(this.CurrentState, this.NextState);
        }
    }
}
