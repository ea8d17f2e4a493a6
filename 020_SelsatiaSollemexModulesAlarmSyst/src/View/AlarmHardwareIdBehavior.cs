/*
 * Keeps a TextBox in the form "type code, dash, digits" and writes the text, with all dashes
 * removed, to the two-way HardwareId property. Non-digit input is blocked, and backspace is
 * refused once the text is three characters or fewer, which protects the prefix. The first change
 * of HardwareId after attaching (from a binding or from typing) pushes a formatted value into the
 * box, and later changes no longer do. While the text handler rewrites the box, it unhooks itself.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public class AlarmHardwareIdBehavior : Behavior<TextBox>
    {
        #region [Dependency Properties]

        public static readonly DependencyProperty ComponentTypeCodeProperty = DependencyProperty.Register(
                                                                                  nameof(ComponentTypeCode),
                                                                                  typeof(string),
                                                                                  typeof(AlarmHardwareIdBehavior)
                                                                              );

        /// <summary>
        /// Binds two-way by default with an empty-string default, so the TextBox edits flow back to
        /// the bound source without setting Mode in XAML.
        /// </summary>
        public static readonly DependencyProperty HardwareIdProperty = DependencyProperty.Register(
            nameof(HardwareId),
            typeof(string),
            typeof(AlarmHardwareIdBehavior),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty AddSeparatorAutomaticallyProperty =
            DependencyProperty.Register(nameof(AddSeparatorAutomatically), typeof(bool), typeof(AlarmHardwareIdBehavior));

        #endregion

        #region [Properties]

        public string ComponentTypeCode
        {
            get => (string) GetValue(ComponentTypeCodeProperty);
            set => SetValue(ComponentTypeCodeProperty, value);
        }

        public string HardwareId
        {
            get => (string) GetValue(HardwareIdProperty);
            set => SetValue(HardwareIdProperty, value);
        }

        public bool AddSeparatorAutomatically
        {
            get => (bool) GetValue(AddSeparatorAutomaticallyProperty);
            set => SetValue(AddSeparatorAutomaticallyProperty, value);
        }

        #endregion

        #region [Methods]

        #region [Events]

        /// <summary>
        /// Subscribing through DependencyPropertyDescriptor holds the behavior in the descriptor's
        /// change list until HardwareIdChanged removes it.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.TextChanged += OnTextChanged;
            AssociatedObject.PreviewKeyDown += OnKeyDown;
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;

            var descriptor = DependencyPropertyDescriptor.FromProperty(HardwareIdProperty, typeof(AlarmHardwareIdBehavior));
            descriptor.AddValueChanged(this, HardwareIdChanged);
        }

        /// <summary>
        /// Runs once. It formats the incoming id into the box and then unsubscribes, so after that
        /// the box drives HardwareId and not the other way round.
        /// </summary>
        private void HardwareIdChanged(object sender, EventArgs eventArgs)
        {
            AssociatedObject.Text = AddSeparator("-", HardwareId);
            var descriptor = DependencyPropertyDescriptor.FromProperty(HardwareIdProperty, typeof(AlarmHardwareIdBehavior));
            descriptor.RemoveValueChanged(this, HardwareIdChanged);
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Any non-digit character rejects the whole input. Empty input passes, because All
            // over no characters is true.
            if (!e.Text.All(char.IsDigit))
            {
                e.Handled = true;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Three characters is the "XX-" prefix built by AddSeparator, so backspace cannot eat
            // into it.
            if (e.Key == Key.Back && AssociatedObject.Text.Length <= 3)
            {
                e.Handled = true;
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            // Setting Text below raises TextChanged again, so the handler detaches first to avoid
            // re-entering itself.
            AssociatedObject.TextChanged -= OnTextChanged;

            var oldIndex = AssociatedObject.CaretIndex;

            if (AddSeparatorAutomatically)
            {
                // Keeps the caret after the three-character prefix. For example, a caret at 0 is
                // moved to 3.
                if (oldIndex < 3)
                {
                    oldIndex = 3;
                }

                AssociatedObject.Text = AddSeparator("-", AssociatedObject.Text);
            }

            // The stored id keeps the type code digits. For example, the box text "12-3456" gives
            // HardwareId "123456".
            HardwareId = AssociatedObject.Text.Replace("-", string.Empty);
            AssociatedObject.CaretIndex = oldIndex;

            AssociatedObject.TextChanged += OnTextChanged;
        }

        #endregion

        /// <summary>
        /// Builds code + separator + input without separators and without its first two characters.
        /// For example, code "12" and input "12-3456" give "123456", then "3456", then "12-3456".
        /// When the input is three characters or fewer, or the code is blank, the result falls back
        /// to code + separator, such as "12-".
        /// </summary>
        private string AddSeparator(string separator, string input)
        {
            var componentTypeCode = ComponentTypeCode;
            var hardwareId = string.Empty;

            if (!string.IsNullOrWhiteSpace(componentTypeCode) && input.Length > 3)
            {
                hardwareId = componentTypeCode + separator + input.Replace(separator, string.Empty).Remove(0, 2);
            }

            if (hardwareId.Length < 3)
            {
                hardwareId = componentTypeCode + separator + hardwareId;
            }

            return hardwareId;
        }

        #endregion
    }
}
