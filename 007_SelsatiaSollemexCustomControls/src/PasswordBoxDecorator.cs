using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Wraps the PasswordBox of a SelsatiaPasswordBox template (PART_PasswordBox): it keeps the
    /// entered password, rates it through PasswordSecurity while ValidateSecurity is set and
    /// reports the rating as SecurityInformation.
    /// </summary>
    public class PasswordBoxDecorator : Decorator, INotifyPropertyChanged
    {
        private PasswordSecurityInformation securityInformation;

        public PasswordBoxDecorator()
        {
            PasswordBox = new PasswordBox();
            PasswordBox.PasswordChanged += PasswordBoxPasswordChanged;
            PasswordBox.PreviewTextInput += PasswordBoxPreviewTextInput;
            Child = PasswordBox;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PasswordBox PasswordBox { get; }

        public string Password => PasswordBox.Password;

        public bool ValidateSecurity { get; set; }

        /// <summary>
        /// Only digits are taken when set.
        /// </summary>
        public bool NumericPassword { get; set; }

        public PasswordSecurityInformation SecurityInformation
        {
            get => securityInformation;
            private set
            {
                securityInformation = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SecurityInformation)));
            }
        }

        public void SetFocus()
        {
            PasswordBox.Focus();
        }

        public void Reset()
        {
            PasswordBox.Clear();
        }

        private void PasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Password)));
            if (ValidateSecurity)
            {
                SecurityInformation = PasswordSecurity.GetPasswordSecurityLevel(PasswordBox.Password);
            }
        }

        private void PasswordBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = NumericPassword && !e.Text.All(char.IsDigit);
        }
    }
}
