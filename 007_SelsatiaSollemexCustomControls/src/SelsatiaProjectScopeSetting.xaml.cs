/*
 * Declares the bindable values of a settings entry shown as a Label: a name, icon brushes, a
 * primary text, an optional secondary header and text, checked and enabled flags, and a save
 * command. The class holds no logic. Every value is stored in a dependency property, and how each
 * value is used is left to the control's template and to bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaProjectScopeSetting : Label
    {
        /// <summary>
        /// Most properties here register with BindsTwoWayByDefault, so a binding without an
        /// explicit Mode writes changes back to its source. The brush defaults are shared instances
        /// from Brushes: black for the mask, BurlyWood for the icon and blue for the background.
        /// </summary>
        public static readonly DependencyProperty IconOpacityMaskProperty = DependencyProperty.Register("IconOpacityMask", typeof(Brush),
            typeof(SelsatiaProjectScopeSetting), new FrameworkPropertyMetadata(Brushes.Black,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Text properties default to an empty string rather than null, so a bound text shows
        /// nothing until it is set.
        /// </summary>
        public static readonly DependencyProperty SettingNameProperty = DependencyProperty.Register("SettingName", typeof(string), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register("IconBrush", typeof(Brush), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(Brushes.BurlyWood, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IconBackgroundProperty = DependencyProperty.Register("IconBackground", typeof(Brush), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(Brushes.Blue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty PrimaryInfoTextProperty = DependencyProperty.Register("PrimaryInfoText", typeof(string), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// A plain flag with a default of false; nothing in this class links it to the secondary
        /// header or text.
        /// </summary>
        public static readonly DependencyProperty WithSecondaryInfoProperty = DependencyProperty.Register("WithSecondaryInfo", typeof(bool), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SecondaryInfoHeaderProperty = DependencyProperty.Register("SecondaryInfoHeader", typeof(string), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SecondaryInfoTextProperty = DependencyProperty.Register("SecondaryInfoText", typeof(string), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Registered without metadata, so the default is false and bindings are one-way unless
        /// they set Mode to TwoWay, unlike the other flags in this class.
        /// </summary>
        public static readonly DependencyProperty IsSettingCheckedProperty = DependencyProperty.Register("IsSettingChecked", typeof(bool), typeof(SelsatiaProjectScopeSetting));

        /// <summary>
        /// Defaults to true, so the setting starts enabled when nothing is bound to it.
        /// </summary>
        public static readonly DependencyProperty IsSettingEnabledProperty = DependencyProperty.Register("IsSettingEnabled", typeof(bool), typeof(SelsatiaProjectScopeSetting),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Also registered without metadata, so it is null until set, and this class never executes
        /// it itself.
        /// </summary>
        public static readonly DependencyProperty SaveCommandProperty = DependencyProperty.Register("SaveCommand", typeof(ICommand), typeof(SelsatiaProjectScopeSetting));

        public Brush IconOpacityMask
        {
            get => (Brush)GetValue(IconOpacityMaskProperty);
            set => SetValue(IconOpacityMaskProperty, value);
        }

        public string SettingName
        {
            get => (string)GetValue(SettingNameProperty);
            set => SetValue(SettingNameProperty, value);
        }

        public Brush IconBrush
        {
            get => (Brush)GetValue(IconBrushProperty);
            set => SetValue(IconBrushProperty, value);
        }

        public Brush IconBackground
        {
            get => (Brush)GetValue(IconBackgroundProperty);
            set => SetValue(IconBackgroundProperty, value);
        }

        public string PrimaryInfoText
        {
            get => (string)GetValue(PrimaryInfoTextProperty);
            set => SetValue(PrimaryInfoTextProperty, value);
        }

        public bool WithSecondaryInfo
        {
            get => (bool)GetValue(WithSecondaryInfoProperty);
            set => SetValue(WithSecondaryInfoProperty, value);
        }

        public string SecondaryInfoHeader
        {
            get => (string)GetValue(SecondaryInfoHeaderProperty);
            set => SetValue(SecondaryInfoHeaderProperty, value);
        }

        public string SecondaryInfoText
        {
            get => (string)GetValue(SecondaryInfoTextProperty);
            set => SetValue(SecondaryInfoTextProperty, value);
        }

        public bool IsSettingChecked
        {
            get => (bool)GetValue(IsSettingCheckedProperty);
            set => SetValue(IsSettingCheckedProperty, value);
        }

        public bool IsSettingEnabled
        {
            get => (bool)GetValue(IsSettingEnabledProperty);
            set => SetValue(IsSettingEnabledProperty, value);
        }

        public ICommand SaveCommand
        {
            get => (ICommand)GetValue(SaveCommandProperty);
            set => SetValue(SaveCommandProperty, value);
        }
    }
}
