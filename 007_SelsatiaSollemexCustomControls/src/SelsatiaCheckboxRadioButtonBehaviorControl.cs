using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Both parts must exist in the template as SelsatiaRadioButton; if either is missing or of
    /// another type, no handlers are attached and the buttons are not synced.
    /// </summary>
    [TemplatePart(Name = "PART_Radiobutton1", Type = typeof(SelsatiaRadioButton))]
    [TemplatePart(Name = "PART_Radiobutton2", Type = typeof(SelsatiaRadioButton))]
    public class SelsatiaCheckboxRadioButtonBehaviorControl : Control
    {
        public static readonly DependencyProperty SaveContentCommandProperty =
            DependencyProperty.Register(
                "SaveContentCommand",
                typeof(ICommand),
                typeof(SelsatiaCheckboxRadioButtonBehaviorControl));

        public static readonly DependencyProperty Radiobutton1StringProperty =
            DependencyProperty.Register(
                "Radiobutton1String",
                typeof(string),
                typeof(SelsatiaCheckboxRadioButtonBehaviorControl));

        public static readonly DependencyProperty Radiobutton2StringProperty =
            DependencyProperty.Register(
                "Radiobutton2String",
                typeof(string),
                typeof(SelsatiaCheckboxRadioButtonBehaviorControl));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool), typeof(SelsatiaCheckboxRadioButtonBehaviorControl), new PropertyMetadata(default(bool), IsCheckedCallback));

        /// <summary>
        /// Makes the control use the default style keyed by its own type, which is where the
        /// template holding the two parts comes from.
        /// </summary>
        static SelsatiaCheckboxRadioButtonBehaviorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelsatiaCheckboxRadioButtonBehaviorControl), new FrameworkPropertyMetadata(typeof(SelsatiaCheckboxRadioButtonBehaviorControl)));
        }

        public SelsatiaCheckboxRadioButtonBehaviorControl()
        {
            RadioButton1 = new SelsatiaRadioButton();
            RadioButton2 = new SelsatiaRadioButton();
        }

        public SelsatiaRadioButton RadioButton1 { get; private set; }

        public SelsatiaRadioButton RadioButton2 { get; private set; }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Radiobutton1String
        {
            get => (string)GetValue(Radiobutton1StringProperty);
            set => SetValue(Radiobutton1StringProperty, value);
        }

        public string Radiobutton2String
        {
            get => (string)GetValue(Radiobutton2StringProperty);
            set => SetValue(Radiobutton2StringProperty, value);
        }

        public ICommand SaveContentCommand
        {
            get => (ICommand)GetValue(SaveContentCommandProperty);
            set => SetValue(SaveContentCommandProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // FindName looks the parts up in the applied template; the as casts give null for a
            // missing or mismatched part.
            RadioButton1 = Template.FindName("PART_Radiobutton1", this) as SelsatiaRadioButton;
            RadioButton2 = Template.FindName("PART_Radiobutton2", this) as SelsatiaRadioButton;

            if (RadioButton1 != null && RadioButton2 != null)
            {
                RadioButton1.Click += SelsatiaRadioButtonClick;
                RadioButton1.KeyUp += HandleKeyEvent;

                RadioButton2.Click += SelsatiaRadioButtonClick;
                RadioButton2.KeyUp += HandleKeyEvent;

                RadioButton1.IsChecked = IsChecked;
                RadioButton2.IsChecked = !IsChecked;
            }
        }

        private static void IsCheckedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var checkBoxRadioButtonBehaviorControl = d as SelsatiaCheckboxRadioButtonBehaviorControl;
            if (checkBoxRadioButtonBehaviorControl != null)
            {
                // Each change writes opposite states; for example, IsChecked false leaves
                // RadioButton1 unchecked and RadioButton2 checked.
                checkBoxRadioButtonBehaviorControl.RadioButton1.IsChecked = (bool)e.NewValue;
                checkBoxRadioButtonBehaviorControl.RadioButton2.IsChecked = !((bool)e.NewValue);
            }
        }

        private void HandleKeyEvent(object sender, RoutedEventArgs e)
        {
            var args = e as KeyEventArgs;
            // Only Space triggers a save; other keys have no effect here.
            if (args != null && args.Key == Key.Space)
            {
                SaveIfPossible();
            }
        }

        private void SelsatiaRadioButtonClick(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as SelsatiaRadioButton;
            if (radioButton != null)
            {
                // A null IsChecked means an undetermined state, and such a click does not save.
                if (radioButton.IsChecked != null)
                {
                    SaveIfPossible();
                }
            }
        }

        private void SaveIfPossible()
        {
            // RadioButton1 is the source of truth. Writing IsChecked also reruns the callback, and
            // the next line sets RadioButton2 to the opposite again explicitly. The command gets
            // null as its parameter and runs only when one is bound.
            IsChecked = (bool)RadioButton1.IsChecked;
            RadioButton2.IsChecked = !RadioButton1.IsChecked;

            if (SaveContentCommand != null)
            {
                SaveContentCommand.Execute(null);
            }
        }
    }
}
