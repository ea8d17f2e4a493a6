/*
 * Turns a control's Loaded and Unloaded events into the commands bound to LoadCommand and
 * UnloadCommand. Each command runs with a null parameter and only when it is set. OnAttached
 * subscribes both handlers through WeakEventManager.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    internal class ControlLoadBehavior : Behavior<Control>
    {
        /// <summary>
        /// Both commands default to null, so a load or unload without a bound command does nothing.
        /// </summary>
        public static readonly DependencyProperty LoadCommandProperty =
            DependencyProperty.Register("LoadCommand", typeof (ICommand), typeof (ControlLoadBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty UnloadCommandProperty =
            DependencyProperty.Register("UnloadCommand", typeof (ICommand), typeof (ControlLoadBehavior), new PropertyMetadata(null));

        public ICommand LoadCommand
        {
            get { return (ICommand) GetValue(LoadCommandProperty); }
            set { SetValue(LoadCommandProperty, value); }
        }

        public ICommand UnloadCommand
        {
            get { return (ICommand) GetValue(UnloadCommandProperty); }
            set { SetValue(UnloadCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            WeakEventManager<Control, RoutedEventArgs>.AddHandler(AssociatedObject, "Loaded", AssociatedObjectOnLoaded);
            WeakEventManager<Control, RoutedEventArgs>.AddHandler(AssociatedObject, "Unloaded", AssociatedObjectOnUnloaded);
        }

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs args)
        {
            if (LoadCommand != null)
                LoadCommand.Execute(null);
        }

        private void AssociatedObjectOnUnloaded(object sender, RoutedEventArgs args)
        {
            // The handlers are taken off the control before UnloadCommand runs. Neither command is
            // checked with CanExecute before Execute.
            AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectOnUnloaded;

            if (UnloadCommand != null)
                UnloadCommand.Execute(null);
        }
    }
}
