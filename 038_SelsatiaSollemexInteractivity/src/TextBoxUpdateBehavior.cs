/*
 * Runs a command with a text box's text on every edit and then pushes the bound Text value to its
 * source.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    public class TextBoxUpdateBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                "Command",
                typeof(ICommand),
                typeof(TextBoxUpdateBehavior),
                new PropertyMetadata(null));

        public TextBoxUpdateBehavior()
        {
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)this.GetValue(CommandProperty);
            }

            set
            {
                this.SetValue(CommandProperty, value);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.TextChanged += this.AssociatedObjectOnTextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.TextChanged -= this.AssociatedObjectOnTextChanged;
        }

        /// <summary>
        /// Command must be set and Text must be bound, as both are used without null checks. The
        /// command runs first with the new text as its argument, then UpdateSource copies the text
        /// to the bound source whatever the binding's update trigger is.
        /// </summary>
        private void AssociatedObjectOnTextChanged(object sender, TextChangedEventArgs args)
        {
            this.Command.Execute((sender as TextBox).Text);
            this.AssociatedObject.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }
    }
}
