using System.Windows;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Usage pill showing counts and states; UsageCount and MaxCount are strings, so formatting is
    /// left to the caller.
    /// </summary>
    public class SelsatiaPillButton : SelsatiaButton
    {
        /// <summary>
        /// No default metadata, so the value stays null until set.
        /// </summary>
        public static readonly DependencyProperty UsageCountProperty =
            DependencyProperty.Register(
                "UsageCount",
                typeof(string),
                typeof(SelsatiaPillButton));

        /// <summary>Gets or sets the current amound of the usage of this callAddress.</summary>
        public string UsageCount
        {
            get => (string)this.GetValue(UsageCountProperty);
            set => this.SetValue(UsageCountProperty, value);
        }

        public static readonly DependencyProperty MaxCountProperty =
            DependencyProperty.Register(
                "MaxCount",
                typeof(string),
                typeof(SelsatiaPillButton));

        /// <summary>Gets or sets the maximum count of usage of callAddresses.</summary>
        public string MaxCount
        {
            get => (string)this.GetValue(MaxCountProperty);
            set => this.SetValue(MaxCountProperty, value);
        }

        /// <summary>
        /// ShowWarning and ShowError are independent; nothing here keeps them from both being true.
        /// </summary>
        public static readonly DependencyProperty ShowWarningProperty =
            DependencyProperty.Register(
                "ShowWarning",
                typeof(bool),
                typeof(SelsatiaPillButton));

        /// <summary>Gets or sets the boolean to show the warning state.</summary>
        public bool ShowWarning
        {
            get => (bool)this.GetValue(ShowWarningProperty);
            set => this.SetValue(ShowWarningProperty, value);
        }

        public static readonly DependencyProperty ShowErrorProperty =
            DependencyProperty.Register(
                "ShowError",
                typeof(bool),
                typeof(SelsatiaPillButton));

        /// <summary>Gets or sets the boolean to show the error state.</summary>
        public bool ShowError
        {
            get => (bool)this.GetValue(ShowErrorProperty);
            set => this.SetValue(ShowErrorProperty, value);
        }

        /// <summary>The dependency property for showIcon.</summary>
        /// <remarks>Decides if the Icon should be rendered or not.</remarks>
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.Register(
                "ShowIcon",
                typeof(bool),
                typeof(SelsatiaPillButton));

        /// <summary>Gets or sets the value if an icon should be displayed or not.</summary>
        public bool ShowIcon
        {
            get => (bool)this.GetValue(ShowIconProperty);
            set => this.SetValue(ShowIconProperty, value);
        }
    }
}
