/*
 * Declares a Label-derived control whose behaviour is entirely a set of dependency properties:
 * icon brushes, a setting name, primary and optional secondary text, checked and enabled flags,
 * and a save command. The class holds no logic of its own. Each CLR property only forwards to
 * GetValue or SetValue on its static key, so styles, templates, bindings and code all read and
 * write the same per-instance value store.
 */
namespace Selsatia.Sollemex.CustomControls
{
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    public class SelsatiaProjectScopeSettings : Label
    {

        /// <summary>
        /// The registered name must match the wrapper's name, because XAML and bindings find the
        /// property by that string. BindsTwoWayByDefault makes a plain {Binding} write changes back
        /// to its source without Mode=TwoWay. Brushes.Black is a frozen shared brush, so one
        /// default instance serves every control.
        /// </summary>
        public static readonly DependencyProperty IconOpacityMaskProperty = DependencyProperty.Register("IconOpacityMask", typeof(Brush), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// XAML and bindings call SetValue directly and skip this setter, so change handling
        /// belongs in metadata callbacks, not here.
        /// </summary>
        public Brush IconOpacityMask
        {
            get
            {
                // Registration with typeof(Brush) means the store holds only a Brush or null, so
                // the cast cannot fail.
                return (Brush)this.GetValue(IconOpacityMaskProperty);
            }
            set
            {
                this.SetValue(IconOpacityMaskProperty, value);
            }
        }

        /// <summary>
        /// Defaults to string.Empty rather than null, so readers get "" until something sets a
        /// value; a setter or binding can still store null.
        /// </summary>
        public static readonly DependencyProperty SettingNameProperty = DependencyProperty.Register("SettingName", typeof(string), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public string SettingName
        {
            get
            {
                return (string)this.GetValue(SettingNameProperty);
            }
            set
            {
                this.SetValue(SettingNameProperty, value);
            }
        }

        /// <summary>
        /// The BurlyWood default applies on any instance where no local value, style or template
        /// sets a brush.
        /// </summary>
        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register("IconBrush", typeof(Brush), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(Brushes.BurlyWood, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public Brush IconBrush
        {
            get
            {
                return (Brush)this.GetValue(IconBrushProperty);
            }
            set
            {
                this.SetValue(IconBrushProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Blue under the same rule as IconBrush; like the other brush properties, it
        /// binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty IconBackgroundProperty = DependencyProperty.Register("IconBackground", typeof(Brush), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(Brushes.Blue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public Brush IconBackground
        {
            get
            {
                return (Brush)this.GetValue(IconBackgroundProperty);
            }
            set
            {
                this.SetValue(IconBackgroundProperty, value);
            }
        }

        public static readonly DependencyProperty PrimaryInfoTextProperty = DependencyProperty.Register("PrimaryInfoText", typeof(string), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public string PrimaryInfoText
        {
            get
            {
                return (string)this.GetValue(PrimaryInfoTextProperty);
            }
            set
            {
                this.SetValue(PrimaryInfoTextProperty, value);
            }
        }

        /// <summary>
        /// This is only a flag: nothing in this class links it to SecondaryInfoHeader or
        /// SecondaryInfoText, which keep their values whether it is true or false.
        /// </summary>
        public static readonly DependencyProperty WithSecondaryInfoProperty = DependencyProperty.Register("WithSecondaryInfo", typeof(bool), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public bool WithSecondaryInfo
        {
            get
            {
                // Unboxing is safe because the property was registered as bool; an unset value
                // reads as false.
                return (bool)this.GetValue(WithSecondaryInfoProperty);
            }
            set
            {
                this.SetValue(WithSecondaryInfoProperty, value);
            }
        }

        public static readonly DependencyProperty SecondaryInfoHeaderProperty = DependencyProperty.Register("SecondaryInfoHeader", typeof(string), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public string SecondaryInfoHeader
        {
            get
            {
                return (string)this.GetValue(SecondaryInfoHeaderProperty);
            }
            set
            {
                this.SetValue(SecondaryInfoHeaderProperty, value);
            }
        }

        public static readonly DependencyProperty SecondaryInfoTextProperty = DependencyProperty.Register("SecondaryInfoText", typeof(string), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public string SecondaryInfoText
        {
            get
            {
                return (string)this.GetValue(SecondaryInfoTextProperty);
            }
            set
            {
                this.SetValue(SecondaryInfoTextProperty, value);
            }
        }

        /// <summary>
        /// Unlike its siblings it is registered without metadata, so it defaults to false and a
        /// plain binding is one-way. Changes made through the control do not reach the bound source
        /// unless the binding sets Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty IsSettingCheckedProperty = DependencyProperty.Register("IsSettingChecked", typeof(bool), typeof(SelsatiaProjectScopeSettings));
        public bool IsSettingChecked
        {
            get
            {
                return (bool)this.GetValue(IsSettingCheckedProperty);
            }
            set
            {
                this.SetValue(IsSettingCheckedProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true, so a setting counts as enabled until something sets it false; it is
        /// separate from the inherited IsEnabled.
        /// </summary>
        public static readonly DependencyProperty IsSettingEnabledProperty = DependencyProperty.Register("IsSettingEnabled", typeof(bool), typeof(SelsatiaProjectScopeSettings), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public bool IsSettingEnabled
        {
            get
            {
                return (bool)this.GetValue(IsSettingEnabledProperty);
            }
            set
            {
                this.SetValue(IsSettingEnabledProperty, value);
            }
        }
        
        /// <summary>
        /// Registered without metadata, so it is null until a command is assigned; this class never
        /// executes it.
        /// </summary>
        public static readonly DependencyProperty SaveCommandProperty = DependencyProperty.Register("SaveCommand", typeof(ICommand), typeof(SelsatiaProjectScopeSettings));
        /// <summary>
        /// Gets und sets the SaveCommand
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return (ICommand)this.GetValue(SaveCommandProperty);
            }
            set
            {
                this.SetValue(SaveCommandProperty, value);
            }
        }
    }
}
