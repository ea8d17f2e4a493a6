/*
 * Wraps a PasswordBoxDecorator from the control template and adds a three-dot strength display, a
 * Caps Lock marker, a hint text and optional digit-only input. OnApplyTemplate hands
 * ApplyTemplateDispatched to Dispatch.Action, and that method resolves the named parts, wires the
 * decorator's focus and property-change events, and copies CheckSecurity and NumericPassword onto
 * it. When the decorator reports a new SecurityInformation, the value is cached and
 * HandleSecurityInformation redraws the dots, but only while UpdateSecurityLevel is true; the
 * focus handlers switch that flag on and off. The Caps Lock marker is refreshed on focus, on key
 * presses in this control, and on the main window's PreviewKeyDown between Loaded and Unloaded.
 */
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;

using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Each part is fetched by name and cast with as, so a part that is absent or of another type
    /// leaves its field null. The null checks in the handlers depend on that.
    /// </summary>
    [TemplatePart(Name = "PART_LabelDescription", Type = typeof(Label))]
    [TemplatePart(Name = "PART_LabelSecurityLevelDescription", Type = typeof(Label))]
    [TemplatePart(Name = "PART_EllipseSecurityLevelLow", Type = typeof(Ellipse))]
    [TemplatePart(Name = "PART_EllipseSecurityLevelMiddle", Type = typeof(Ellipse))]
    [TemplatePart(Name = "PART_EllipseSecurityLevelHigh", Type = typeof(Ellipse))]
    [TemplatePart(Name = "PART_PasswordBox", Type = typeof(PasswordBoxDecorator))]
    [TemplatePart(Name = "PART_RectangleCapsLock", Type = typeof(Rectangle))]
    [TemplatePart(Name = "PART_ButtonHelpChapter", Type = typeof(SelsatiaButton))]
    [TemplatePart(Name = "PART_TextBlockHintText", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_ResetButton", Type = typeof(SelsatiaButton))]
    public class SelsatiaPasswordBox : Control, IWeakEventListenerHost
    {
        /// <summary>
        /// Read only in two places: when the template is applied, where it is copied to the
        /// decorator's ValidateSecurity, and on each decorator property change, where false stops
        /// all strength updates.
        /// </summary>
        public static readonly DependencyProperty CheckSecurityProperty =
            DependencyProperty.Register("CheckSecurity", typeof(bool), typeof(SelsatiaPasswordBox),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.
                                                                          BindsTwoWayByDefault));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty ShowDescriptionProperty =
            DependencyProperty.Register("ShowDescription", typeof(bool), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty HelpTextSecurityLevelProperty =
            DependencyProperty.Register("HelpTextSecurityLevel", typeof(string), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty HelpChapterSecurityLevelProperty =
            DependencyProperty.Register("HelpChapterSecurityLevel", typeof(string), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty SecurityLevelDescriptionProperty =
            DependencyProperty.Register("SecurityLevelDescription", typeof(string), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty BallonTipTextProperty =
            DependencyProperty.Register("BallonTipText", typeof(string), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty BallonTipVisibilityProperty =
            DependencyProperty.Register("BallonTipVisibility", typeof(Visibility), typeof(SelsatiaPasswordBox),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Filters typed text in OnPreviewTextInput on every input, but reaches the decorator only
        /// as a one-time copy when the template is applied.
        /// </summary>
        public static readonly DependencyProperty NumericPasswordProperty =
            DependencyProperty.Register("NumericPassword", typeof(bool), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty IsRepetitionBoxProperty =
            DependencyProperty.Register("IsRepetitionBox", typeof(bool), typeof(SelsatiaPasswordBox));

        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof(string), typeof(SelsatiaPasswordBox));

        /// <summary>
        /// Gate for HandleSecurityInformation. It is set true by SetFocus and when the decorator
        /// gets focus, and set false when the decorator loses focus, so the dots are only redrawn
        /// while the inner box is in use.
        /// </summary>
        public static readonly DependencyProperty UpdateSecurityLevelProperty =
            DependencyProperty.Register("UpdateSecurityLevel", typeof(bool), typeof(SelsatiaPasswordBox));

        private Ellipse ellipseLow;
        private Ellipse ellipseMiddle;
        private Ellipse ellipseHigh;
        /// <summary>
        /// Last strength value reported by the decorator, cached so HandleSecurityInformation can
        /// read it.
        /// </summary>
        private PasswordSecurityInformation securityInformation;
        private Rectangle rectangleCapsLock;
        private SelsatiaButton buttonHelpChapter;

        static SelsatiaPasswordBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelsatiaPasswordBox), new FrameworkPropertyMetadata(typeof(SelsatiaPasswordBox)));
        }

        public SelsatiaPasswordBox()
        {
            // The outer control takes no focus itself; keyboard focus belongs to the decorator
            // inside the template, reached through SetFocus.
            Focusable = false;
            this.PreviewTextInput += OnPreviewTextInput;
            // Designer instances attach neither Loaded nor Unloaded, so no main-window keyboard
            // hook is made for them.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Unloaded += SelsatiaPasswordBoxUnloaded;
                Loaded += SelsatiaPasswordBoxLoaded;
            }
            CapsLockKeyStateToVisibility();
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public PasswordBoxDecorator PasswordBoxDecorator { get; private set; }

        public bool CheckSecurity
        {
            get => (bool)GetValue(CheckSecurityProperty);
            set => SetValue(CheckSecurityProperty, value);
        }

        public string HintText
        {
            get => (string)GetValue(HintTextProperty);
            set => SetValue(HintTextProperty, value);
        }

        public bool UpdateSecurityLevel
        {
            get => (bool)GetValue(UpdateSecurityLevelProperty);
            set => SetValue(UpdateSecurityLevelProperty, value);
        }

        public bool NumericPassword
        {
            get => (bool)GetValue(NumericPasswordProperty);
            set => SetValue(NumericPasswordProperty, value);
        }

        public bool IsRepetitionBox
        {
            get => (bool)GetValue(IsRepetitionBoxProperty);
            set => SetValue(IsRepetitionBoxProperty, value);
        }

        public string BallonTipText
        {
            get => (string)GetValue(BallonTipTextProperty);
            set => SetValue(BallonTipTextProperty, value);
        }

        public Visibility BallonTipVisibility
        {
            get => (Visibility)GetValue(BallonTipVisibilityProperty);
            set => SetValue(BallonTipVisibilityProperty, value);
        }

        public string HelpTextSecurityLevel
        {
            get => (string)GetValue(HelpTextSecurityLevelProperty);
            set => SetValue(HelpTextSecurityLevelProperty, value);
        }

        public string HelpChapterSecurityLevel
        {
            get => (string)GetValue(HelpChapterSecurityLevelProperty);
            set => SetValue(HelpChapterSecurityLevelProperty, value);
        }


        public string SecurityLevelDescription
        {
            get => (string)GetValue(SecurityLevelDescriptionProperty);
            set => SetValue(SecurityLevelDescriptionProperty, value);
        }

        public bool ShowDescription
        {
            get => (bool)GetValue(ShowDescriptionProperty);
            set => SetValue(ShowDescriptionProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public TextBlock HintTextBlock { get; set; }

        public SelsatiaButton ResetButton { get; set; }

        public override void OnApplyTemplate()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            base.OnApplyTemplate();
            // Part lookup runs through Dispatch.Action instead of directly here. Until
            // ApplyTemplateDispatched has run, the part fields, PasswordBoxDecorator and
            // HintTextBlock are still null.
            Dispatch.Action(ApplyTemplateDispatched, DispatcherPriority.Normal, true);
        }

        /// <summary>
        /// Repeats what gaining focus does and then moves focus into the decorator. It needs
        /// ApplyTemplateDispatched to have run and found PART_PasswordBox, since HintTextBlock and
        /// PasswordBoxDecorator are used without null checks.
        /// </summary>
        public void SetFocus()
        {
            this.HintTextBlock.Visibility = Visibility.Hidden;
            this.UpdateSecurityLevel = true;
            this.CapsLockKeyStateToVisibility();
            this.Foreground = Brushes.Black;
            this.PasswordBoxDecorator.SetFocus();
        }

        /// <summary>
        /// Delegates to the decorator and, like SetFocus, requires PART_PasswordBox to have been
        /// found.
        /// </summary>
        public void Reset()
        {
            PasswordBoxDecorator.Reset();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // PreviewTextInput tunnels, so this runs before the inner password box sees the text.
            // When NumericPassword is set, input such as "12a" is marked handled as a whole and
            // never reaches the box, while "12" passes.
            e.Handled = this.NumericPassword && !e.Text.All(char.IsDigit);
        }

        /// <summary>
        /// The main window's PreviewKeyDown sees key presses anywhere in that window, so the Caps
        /// Lock marker updates even while focus is elsewhere. Unloaded removes the same handler.
        /// </summary>
        private void SelsatiaPasswordBoxLoaded(object sender, RoutedEventArgs e)
        {
            var window = Application.Current.MainWindow;
            if (window != null)
            {
                window.PreviewKeyDown += this.MainWindowPreviewKeyDown;
            }
        }

        private void MainWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            CapsLockKeyStateToVisibility();
        }

        private void SelsatiaPasswordBoxUnloaded(object sender, RoutedEventArgs e)
        {
            var window = Application.Current.MainWindow;
            if (window != null)
            {
                window.PreviewKeyDown -= MainWindowPreviewKeyDown;
            }
        }

        /// <summary>
        /// Keyboard.IsKeyToggled(Key.Capital) reports the Caps Lock toggle state; until the
        /// template part is found, this method does nothing.
        /// </summary>
        private void CapsLockKeyStateToVisibility()
        {
            if (rectangleCapsLock == null)
            {
                return;
            }

            rectangleCapsLock.Visibility = Keyboard.IsKeyToggled(Key.Capital)
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        private void ApplyTemplateDispatched()
        {
            this.KeyDown += SelsatiaPasswordBoxKeyDown;
            this.ellipseLow = this.Template.FindName("PART_EllipseSecurityLevelLow", this) as Ellipse;
            this.ellipseMiddle = this.Template.FindName("PART_EllipseSecurityLevelMiddle", this) as Ellipse;
            this.ellipseHigh = this.Template.FindName("PART_EllipseSecurityLevelHigh", this) as Ellipse;

            this.PasswordBoxDecorator = this.Template.FindName("PART_PasswordBox", this) as PasswordBoxDecorator;
            this.rectangleCapsLock = this.Template.FindName("PART_RectangleCapsLock", this) as Rectangle;
            this.buttonHelpChapter = this.Template.FindName("PART_ButtonHelpChapter", this) as SelsatiaButton;
            // A missing hint part is replaced by a detached TextBlock, so the focus handlers can
            // set its Visibility without null checks.
            HintTextBlock = this.Template.FindName("PART_TextBlockHintText", this) as TextBlock ?? new TextBlock();
            this.ResetButton = this.Template.FindName("PART_ResetButton", this) as SelsatiaButton;

            if (this.PasswordBoxDecorator != null)
            {
                this.PasswordBoxDecorator.PropertyChanged += PasswordBoxDecoratorPropertyChanged;
                // CheckSecurity and NumericPassword are copied once here, so later changes to them
                // on this control do not reach the decorator.
                this.PasswordBoxDecorator.ValidateSecurity = this.CheckSecurity;
                this.PasswordBoxDecorator.GotFocus += PasswordBoxDecoratorGotFocus;
                this.PasswordBoxDecorator.LostFocus += PasswordBoxDecoratorLostFocus;
                this.PasswordBoxDecorator.NumericPassword = this.NumericPassword;
            }

            // The first point at which the Caps Lock rectangle exists and can be shown.
            CapsLockKeyStateToVisibility();
        }

        private void PasswordBoxDecoratorLostFocus(object sender, RoutedEventArgs e)
        {
            // On leaving, the hint reappears only when no password has been typed. The inner box's
            // text is made transparent so its masking characters are not drawn, and setting
            // UpdateSecurityLevel to false freezes the strength dots.
            HintTextBlock.Visibility = string.IsNullOrEmpty(PasswordBoxDecorator.Password) ? Visibility.Visible : Visibility.Collapsed;
            PasswordBoxDecorator.PasswordBox.Foreground = Brushes.Transparent;
            UpdateSecurityLevel = false;
        }

        private void PasswordBoxDecoratorGotFocus(object sender, RoutedEventArgs e)
        {
            // Reverses the lost-focus state: the text becomes visible, the hint is hidden,
            // strength updates are turned on, and Caps Lock is checked again.
            PasswordBoxDecorator.PasswordBox.Foreground = Brushes.Black;
            HintTextBlock.Visibility = Visibility.Hidden;
            UpdateSecurityLevel = true;
            CapsLockKeyStateToVisibility();
        }

        private void SelsatiaPasswordBoxKeyDown(object sender, KeyEventArgs e)
        {
            CapsLockKeyStateToVisibility();
        }

        private void PasswordBoxDecoratorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With CheckSecurity off, strength changes are neither cached nor shown.
            if (!CheckSecurity)
            {
                return;
            }
            if (e.PropertyName == "SecurityInformation")
            {
                // If the sender is not a decorator, the previously cached value is redrawn.
                if (sender is PasswordBoxDecorator ctrl)
                {
                    securityInformation = ctrl.SecurityInformation;
                }

                HandleSecurityInformation();
            }
        }

        private void HandleSecurityInformation()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Nothing changes unless updates are enabled and all four display parts were found.
            if (UpdateSecurityLevel && ellipseHigh != null && ellipseLow != null && ellipseMiddle != null && buttonHelpChapter != null)
            {
                // reset status
                ellipseHigh.Visibility = Visibility.Hidden;
                ellipseLow.Visibility = Visibility.Hidden;
                ellipseMiddle.Visibility = Visibility.Hidden;

                // The dots are hidden first, so when the inner box is not focused they stay
                // hidden. The help button is only made visible past this check.
                if (!this.PasswordBoxDecorator.PasswordBox.IsFocused)
                {
                    return;
                }

                buttonHelpChapter.Visibility = Visibility.Visible;
                // Application.FindResource throws when a key is missing, so the yellow, red and
                // green brushes must exist in the application resources.
                var brushYellow = Application.Current.FindResource("SelsatiaPasswordYellow") as Brush;
                ellipseHigh.Fill = brushYellow;
                ellipseLow.Fill = brushYellow;
                ellipseMiddle.Fill = brushYellow;

                // Worked cases: low or tooShort shows one red dot, middle shows two yellow dots,
                // high shows three green dots, and any other value hides all three. Every branch
                // sets all three visibilities.
                switch (securityInformation)
                {
                    case PasswordSecurityInformation.low:
                    case PasswordSecurityInformation.tooShort:
                        ellipseLow.Fill = Application.Current.FindResource("SelsatiaPasswordRed") as Brush;
                        ellipseHigh.Visibility = Visibility.Hidden;
                        ellipseLow.Visibility = Visibility.Visible;
                        ellipseMiddle.Visibility = Visibility.Hidden;
                        break;
                    case PasswordSecurityInformation.middle:
                        ellipseHigh.Visibility = Visibility.Hidden;
                        ellipseLow.Visibility = Visibility.Visible;
                        ellipseMiddle.Visibility = Visibility.Visible;
                        break;
                    case PasswordSecurityInformation.high:
                        ellipseHigh.Visibility = Visibility.Visible;
                        ellipseLow.Visibility = Visibility.Visible;
                        ellipseMiddle.Visibility = Visibility.Visible;
                        ellipseHigh.Fill = Application.Current.FindResource("SelsatiaPasswordGreen") as Brush;
                        ellipseLow.Fill = Application.Current.FindResource("SelsatiaPasswordGreen") as Brush;
                        ellipseMiddle.Fill = Application.Current.FindResource("SelsatiaPasswordGreen") as Brush;
                        break;
                    default:
                        ellipseHigh.Visibility = Visibility.Hidden;
                        ellipseLow.Visibility = Visibility.Hidden;
                        ellipseMiddle.Visibility = Visibility.Hidden;
                        break;
                }
            }
        }
    }
}
