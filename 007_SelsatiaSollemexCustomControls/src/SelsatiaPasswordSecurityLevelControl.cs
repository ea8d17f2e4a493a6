/*
 * Shows password strength as three coloured bars. Setting Password runs OnPasswordStringChanged,
 * which asks PasswordSecurity for a level and writes one brush into each of the three
 * SecurityLevel*Color properties for the template to display. SecurityInfoHint is only stored and
 * exposed; nothing here sets it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>SelsatiaPasswordSecurityLevelControl</summary>
    public class SelsatiaPasswordSecurityLevelControl : Control
    {
        /// <summary> Password Property </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(SelsatiaPasswordSecurityLevelControl),
                new PropertyMetadata(OnPasswordStringChanged));

        /// <summary> SecurityLevelColor Property for level one </summary>
        public static readonly DependencyProperty SecurityLevelOneColorProperty =
            DependencyProperty.Register("SecurityLevelOneColor", typeof(Brush), typeof(SelsatiaPasswordSecurityLevelControl));

        /// <summary> SecurityLevelColor Property for level two </summary>
        public static readonly DependencyProperty SecurityLevelTwoColorProperty =
            DependencyProperty.Register("SecurityLevelTwoColor", typeof(Brush), typeof(SelsatiaPasswordSecurityLevelControl));

        /// <summary> SecurityLevelColor Property for level three</summary>
        public static readonly DependencyProperty SecurityLevelThreeColorProperty =
            DependencyProperty.Register("SecurityLevelThreeColor", typeof(Brush), typeof(SelsatiaPasswordSecurityLevelControl));

        /// <summary> SecurityInfoHint Property </summary>
        public static readonly DependencyProperty SecurityInfoHintProperty =
            DependencyProperty.Register("SecurityInfoHint", typeof(string), typeof(SelsatiaPasswordSecurityLevelControl));

        /// <summary>
        /// Makes the control use a default style keyed by its own type, which supplies its
        /// template.
        /// </summary>
        static SelsatiaPasswordSecurityLevelControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelsatiaPasswordSecurityLevelControl),
                new FrameworkPropertyMetadata(typeof(SelsatiaPasswordSecurityLevelControl)));
        }

        /// <summary> Password currently entered </summary>
        public string Password
        {
            // A binding sets the value through SetValue as well, so the strength callback runs
            // whether Password is set from code or from XAML.
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        /// <summary> Security hint currently displayed </summary>
        public string SecurityInfoHint
        {
            get { return (string)GetValue(SecurityInfoHintProperty); }
            set { SetValue(SecurityInfoHintProperty, value); }
        }

        /// <summary> Security level color one </summary>
        public Brush SecurityLevelOneColor
        {
            get { return (Brush)GetValue(SecurityLevelOneColorProperty); }
            set { SetValue(SecurityLevelOneColorProperty, value); }
        }

        /// <summary> Security level color two </summary>
        public Brush SecurityLevelTwoColor
        {
            get { return (Brush)GetValue(SecurityLevelTwoColorProperty); }
            set { SetValue(SecurityLevelTwoColorProperty, value); }
        }

        /// <summary> Security level color three </summary>
        public Brush SecurityLevelThreeColor
        {
            get { return (Brush)GetValue(SecurityLevelThreeColorProperty); }
            set { SetValue(SecurityLevelThreeColorProperty, value); }
        }

        /// <summary>
        /// Runs on every change of Password, including when it is cleared or set to null.
        /// </summary>
        private static void OnPasswordStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SelsatiaPasswordSecurityLevelControl;
            if (control != null)
            {
                // A null or non-string new value is passed on as null; the level that yields is
                // decided by PasswordSecurity.
                var passwordLevel = PasswordSecurity.GetPasswordSecurityLevel(e.NewValue as string);
                // One transparent brush is shared by every bar that should look empty in this
                // call.
                var stackColorTransparent = new SolidColorBrush(Colors.Transparent);
                switch (passwordLevel)
                {
                    // high fills all three bars green.
                    case PasswordSecurityInformation.high:
                        var stackColorGreen = new SolidColorBrush(Colors.Green);
                        // These are local values, so they override style values for the same
                        // properties until the next password change replaces them.
                        control.SecurityLevelOneColor = stackColorGreen;
                        control.SecurityLevelTwoColor = stackColorGreen;
                        control.SecurityLevelThreeColor = stackColorGreen;
                        return;
                    // middle fills the first two bars yellow and leaves the third empty.
                    case PasswordSecurityInformation.middle:
                        var stackColorYellow = new SolidColorBrush(Colors.Yellow);
                        control.SecurityLevelOneColor = stackColorYellow;
                        control.SecurityLevelTwoColor = stackColorYellow;
                        control.SecurityLevelThreeColor = stackColorTransparent;
                        return;
                    // low and tooShort look the same: only the first bar is red.
                    case PasswordSecurityInformation.low:
                    case PasswordSecurityInformation.tooShort:
                        var stackColorRed = new SolidColorBrush(Colors.Red);
                        control.SecurityLevelOneColor = stackColorRed;
                        control.SecurityLevelTwoColor = stackColorTransparent;
                        control.SecurityLevelThreeColor = stackColorTransparent;
                        return;
                    // noPassword, and any level not listed above, clears all three bars, so a
                    // level added to the enum shows as empty until it gets its own case here.
                    case PasswordSecurityInformation.noPassword:
                    default:
                        control.SecurityLevelOneColor = stackColorTransparent;
                        control.SecurityLevelTwoColor = stackColorTransparent;
                        control.SecurityLevelThreeColor = stackColorTransparent;
                        return;
                }
            }
        }
    }
}
