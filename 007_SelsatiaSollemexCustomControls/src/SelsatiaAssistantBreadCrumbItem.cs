/*
 * Defines a Button subclass for one step in a breadcrumb trail, carrying two dependency
 * properties: whether the step is Active and its StepNumber. The code here only stores these
 * values for styles or bindings to read, and never reacts to changes itself.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaAssistantBreadCrumbItem : Button
    {
        static SelsatiaAssistantBreadCrumbItem()
        {
            // Overriding the default style key makes WPF look up a style keyed to this type
            // instead of reusing the Button style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SelsatiaAssistantBreadCrumbItem),
                new FrameworkPropertyMetadata(typeof(SelsatiaAssistantBreadCrumbItem)));
        }

        /// <summary>
        /// Defaults to false, and has no change callback, so setting it only stores the value.
        /// </summary>
        public static readonly DependencyProperty ActiveProperty = DependencyProperty.Register(
            "Active",
            typeof(bool),
            typeof(SelsatiaAssistantBreadCrumbItem),
            new PropertyMetadata(false));

        public bool Active
        {
            get => (bool)GetValue(ActiveProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(ActiveProperty, value);
        }

        /// <summary>
        /// Defaults to 0, with no validation callback, so negative numbers are stored as given.
        /// </summary>
        public static readonly DependencyProperty StepNumberProperty = DependencyProperty.Register(
            "StepNumber",
            typeof(int),
            typeof(SelsatiaAssistantBreadCrumbItem),
            new PropertyMetadata(0));

        public int StepNumber
        {
            get => (int)GetValue(StepNumberProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => SetValue(StepNumberProperty, value);
        }
    }
}
