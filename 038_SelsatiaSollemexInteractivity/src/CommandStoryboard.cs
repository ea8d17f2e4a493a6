/*
 * Attached properties that run an ICommand when a Timeline, such as a Storyboard, completes.
 * Setting Command on a timeline hooks its Completed event once, and that hook later executes
 * Command with CommandParameter if CanExecute allows it.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    public class CommandStoryboard
    {
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached(
                "CommandParameter",
                typeof(object),
                typeof(CommandStoryboard),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// On an unfrozen Timeline, setting this attaches the Completed handler through
        /// OnCommandChanged; on any other object the value is only stored.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(
                "Command",
                typeof(ICommand),
                typeof(CommandStoryboard),
                new FrameworkPropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// Holds the handler added to a timeline; a non-null value marks the timeline as already
        /// wired.
        /// </summary>
        private static readonly DependencyProperty CompletedHandlerProperty =
            DependencyProperty.RegisterAttached(
                "CompletedHandler",
                typeof(EventHandler),
                typeof(CommandStoryboard),
                new FrameworkPropertyMetadata(null));

        public static object GetCommandParameter(DependencyObject d)
        {
            return d.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject d, object value)
        {
            d.SetValue(CommandParameterProperty, value);
        }

        public static ICommand GetCommand(DependencyObject d)
        {
            return (ICommand)d.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject d, ICommand value)
        {
            d.SetValue(CommandProperty, value);
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A frozen timeline cannot take SetValue or new event handlers, so it is skipped and
            // never runs the command.
            if (d is Timeline timeline && !timeline.IsFrozen)
            {
                // Later changes of Command, clearing it included, keep the first handler; with
                // Command cleared, that handler does nothing at completion.
                if (timeline.GetValue(CompletedHandlerProperty) != null)
                {
                    return;
                }

                // Command and parameter are read when Completed fires, so their current values are
                // used. Only one handler is added per timeline.
                EventHandler handler = (sender, args) =>
                {
                    var command = GetCommand(d);
                    var parameter = GetCommandParameter(d);

                    // CanExecute guards the call, so a command that refuses the parameter is
                    // skipped without error.
                    if (command != null && command.CanExecute(parameter))
                    {
                        GetCommand(d).Execute(GetCommandParameter(d));
                    }
                };
                timeline.SetValue(CompletedHandlerProperty, handler);
                timeline.Completed += handler;
            }
        }
    }
}
