using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    ///     Control to enter/verify new passwords.
    /// </summary>
    [TemplatePart(Name = "PART_NewPassword", Type = typeof(SelsatiaDevicePasswordBox))]
    public class SelsatiaNewDevicePasswordControl : Control
    {
        /// <summary>
        ///     Identifier for the <see cref="NewPassword" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty NewPasswordProperty =
            DependencyProperty.Register(
                "NewPassword",
                typeof(string),
                typeof(SelsatiaNewDevicePasswordControl),
                new PropertyMetadata(string.Empty, OnPasswordStringChanged));

        /// <summary>
        ///     Identifier for the <see cref="PasswordRepetition" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PasswordRepetitionProperty =
            DependencyProperty.Register(
                "PasswordRepetition",
                typeof(string),
                typeof(SelsatiaNewDevicePasswordControl),
                new PropertyMetadata(string.Empty, OnPasswordStringChanged));

        /// <summary>
        ///     Identifier for the <see cref="PasswordsMatch" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PasswordsMatchProperty =
            DependencyProperty.Register(
                "PasswordsMatch",
                typeof(bool),
                typeof(SelsatiaNewDevicePasswordControl));

        /// <summary>
        ///     Identifier for the <see cref="BallonTipText" /> dependecy property.
        /// </summary>
        public static readonly DependencyProperty BallonTipTextProperty =
            DependencyProperty.Register(
                "BallonTipText",
                typeof(string),
                typeof(SelsatiaNewDevicePasswordControl));

        /// <summary>
        ///     Identifier for the <see cref="ForceFocus" /> dependency property
        /// </summary>
        public static readonly DependencyProperty ForceFocusProperty =
            DependencyProperty.Register(
                "ForceFocus",
                typeof(bool),
                typeof(SelsatiaNewDevicePasswordControl));

        /// <summary>
        ///     The dispatcher timer for a little delay before focusing the new password box.
        /// </summary>
        private DispatcherTimer selectNewPaswordBoxTimer;

        /// <summary>
        ///     The new password box that will be focused.
        /// </summary>
        private SelsatiaDevicePasswordBox newPasswordControl;

        /// <summary>
        ///     Initializes static members of the <see cref="SelsatiaNewDevicePasswordControl" /> class.
        /// </summary>
        static SelsatiaNewDevicePasswordControl()
        {
            // Applies the default theme style, which must contain PART_NewPassword for focusing to
            // work.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SelsatiaNewDevicePasswordControl),
                new FrameworkPropertyMetadata(typeof(SelsatiaNewDevicePasswordControl)));
        }

        /// <summary>
        ///     Gets or sets the new password.
        /// </summary>
        public string NewPassword
        {
            get => (string)GetValue(NewPasswordProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(NewPasswordProperty, value);
        }

        /// <summary>
        ///     Gets or sets the password repetition.
        /// </summary>
        public string PasswordRepetition
        {
            get => (string)GetValue(PasswordRepetitionProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(PasswordRepetitionProperty, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the passwords match or not.
        /// </summary>
        public bool PasswordsMatch
        {
            get => (bool)GetValue(PasswordsMatchProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(PasswordsMatchProperty, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the focus to the password box is to be set.
        /// </summary>
        public bool ForceFocus
        {
            get => (bool)GetValue(ForceFocusProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(ForceFocusProperty, value);
        }

        /// <summary>
        ///     Gets or sets the displayed text for the ballon tip.
        /// </summary>
        public string BallonTipText
        {
            get => (string)GetValue(BallonTipTextProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(BallonTipTextProperty, value);
        }

        /// <summary>
        ///     Called after the template has been applied
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.newPasswordControl = this.GetTemplateChild("PART_NewPassword") as SelsatiaDevicePasswordBox;

            if (this.newPasswordControl != null)
            {
                // The 100 ms delay lets the inner password box finish loading before it takes
                // focus.
                this.selectNewPaswordBoxTimer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(100),
                };

                this.selectNewPaswordBoxTimer.Tick += (timer, timerArgs) =>
                {
                    // Stopped first so the timer fires only once per start.
                    this.selectNewPaswordBoxTimer.Stop();
                    this.newPasswordControl.SetFocusToTextBox(timer, timerArgs);
                };

                // Focus is only taken automatically when ForceFocus is set before the template is
                // applied.
                if (this.ForceFocus)
                {
                    this.selectNewPaswordBoxTimer.Start();
                }
            }
        }

        /// <summary>
        ///     Restarts the delay after which the new password box gets the focus.
        /// </summary>
        /// <param name="sender">The sender of the EventHandler</param>
        /// <param name="args">The paramter of the EventHandler</param>
        public void SetFocusToTextBox(object sender, EventArgs args)
        {
            // Hidden boxes are skipped; otherwise Stop then Start restarts the 100 ms delay, so
            // rapid calls focus only once.
            if (this.newPasswordControl != null
            && this.newPasswordControl.Visibility == Visibility.Visible)
            {
                this.selectNewPaswordBoxTimer.Stop();
                this.selectNewPaswordBoxTimer.Start();
            }
        }

        /// <summary>
        ///     Callback when the properties of <see cref="NewPassword" /> or <see cref="PasswordRepetition" /> changed.
        /// </summary>
        /// <param name="d">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnPasswordStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SelsatiaNewDevicePasswordControl control)
            {
                // Both properties share this callback, so the match is recomputed whichever one
                // changes.
                if (control.PasswordRepetition != null)
                {
                    // Empty values never match, so two empty fields give false; the comparison is
                    // ordinal and case-sensitive.
                    control.PasswordsMatch = !string.IsNullOrEmpty(control.PasswordRepetition)
                    && !string.IsNullOrEmpty(control.NewPassword)
                    && control.PasswordRepetition.Equals(control.NewPassword);
                }
                else
                {
                    control.PasswordsMatch = false;
                }
            }
        }
    }
}
