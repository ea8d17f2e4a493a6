/*
 * Hooks a named event on a target element and, each time it fires, asks the Output predicate about
 * State and runs OutputCommand when the answer is true. The event hookup happens through
 * reflection when Target is assigned, so Input must already be set by then.
 */
namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;

    public class OutputFunction : DependencyObject
    {
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(
            "Target",
            typeof(FrameworkElement),
            typeof(OutputFunction),
            new UIPropertyMetadata(TargetPropertyChangedCallBack));

        public BehaviorStates State { get; set; }

        public string Input { get; set; }

        public ICommand OutputCommand { get; set; }

        public Func<BehaviorStates, bool> Output { get; set; }

        public FrameworkElement Target
        {
            get { return (FrameworkElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Looks up the event named by Input on the target's runtime type and binds it to the
        /// private OnInputEvent through a delegate of that event's handler type. The event's
        /// arguments must therefore be compatible with RoutedEventArgs. Each new Target value adds
        /// another subscription.
        /// </summary>
        private static void TargetPropertyChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is FrameworkElement fe && d is OutputFunction of)
            {
                var eventProperty = fe.GetType().GetEvent(of.Input);
                var methodInfo = of.GetType().GetMethod(
                    "OnInputEvent",
                    BindingFlags.NonPublic | BindingFlags.Instance);
                var d1 = Delegate.CreateDelegate(
                    eventProperty.EventHandlerType,
                    of,
                    methodInfo);
                eventProperty.AddEventHandler(fe, d1);
            }
        }

        private void OnInputEvent(object sender, RoutedEventArgs e)
        {
            // OutputCommand is executed with a null parameter, and only when Output returns true
            // for the current State.
            if (this.Output.Invoke(this.State))
            {
                this.OutputCommand.Execute(null);
            }
        }
    }
}
