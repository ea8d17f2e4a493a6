using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Universal.Parser;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Text box for group addresses that checks whether the entered address is valid.
    /// </summary>
    public class SelsatiaGroupaddressBox : SelsatiaTextBox
    {
        /// <summary>
        /// Container for the IsValidGa property
        /// </summary>
        public static readonly DependencyProperty IsValidGaProperty =
            DependencyProperty.Register(
                "IsValidGa",
                typeof(bool),
                typeof(SelsatiaGroupaddressBox),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Container for the GroupaddressDisplayStyle Property
        /// </summary>
        public static readonly DependencyProperty GroupaddressDisplayStyleProperty =
            DependencyProperty.Register("GroupaddressDisplayStyle", typeof(int), typeof(SelsatiaGroupaddressBox), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// C'tor
        /// </summary>
        public SelsatiaGroupaddressBox()
        {
            // Validation reruns on every text change, including changes made through bindings.
            TextChanged += SelsatiaGroupaddressBoxTextChanged;
        }

        /// <summary>
        /// 0 means null address and 1 means 3lvl
        /// </summary>
        public int GroupaddressDisplayStyle
        {
            // Defaults to 0, and this class never reads it.
            get { return (int)GetValue(GroupaddressDisplayStyleProperty); }
            set { SetValue(GroupaddressDisplayStyleProperty, value); }
        }

        /// <summary>
        /// Whether the entered text is a valid group address
        /// </summary>
        public bool IsValidGa
        {
            get { return (bool)GetValue(IsValidGaProperty); }
            set { SetValue(IsValidGaProperty, value); }
        }

        /// <summary>
        /// The TryParse result is not consulted. Text counts as invalid exactly when it is
        /// non-empty and the parsed Address is 0. Empty or null text is valid, which matches the
        /// default of true.
        /// </summary>
        private void SelsatiaGroupaddressBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            GroupAddressValue groupaddress;
            GroupAddressValue.TryParse(this.Text, out groupaddress);

            if (groupaddress.Address == 0 && !string.IsNullOrEmpty(this.Text))
            {
                this.IsValidGa = false;
            }
            else
            {
                this.IsValidGa = true;
            }
        }
    }
}
