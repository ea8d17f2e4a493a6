using System.Windows;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>Class for an error button in the interface.</summary>
    public class SelsatiaErrorButton : SelsatiaButton
    {
        /// <summary>The bool, that describes is the error shown or not.</summary>
        public bool? ErrorLevel
        {
            // Three states: null leaves the error state unset, while true and false are set
            // explicitly.
            get => (bool?)this.GetValue(ErrorLevelProperty);

            set => this.SetValue(ErrorLevelProperty, value);
        }

        /// <summary>The dependency property for the ErrorLevel.</summary>
        public static readonly DependencyProperty ErrorLevelProperty =
            DependencyProperty.Register(
                "ErrorLevel",
                typeof(bool?),
                typeof(SelsatiaErrorButton),
                new PropertyMetadata(null));
    }
}
