using System;
using System.Windows;
using System.Windows.Markup;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    /// <summary>
    ///     Markup Extension for requesting if a Feature is on or off
    ///     Example: to show a button if a feature is on:
    ///     <Button Visibility="{FeatureToggleVisibility MyFeature}" Margin="0,0,0,10" />
    ///     You can also customize what Visibility is returned when a feature is on and when a feature is off.
    ///     Example: to show an image if a feature is on and collapse otherwise
    ///     <Image Visibility="{FeatureToggleVisibility MyFeature, On=Visible, Off=Collapsed}" />
    /// </summary>
    public class FeatureToggleVisibility : MarkupExtension
    {
        private readonly string feature;

        public FeatureToggleVisibility(string feature)
        {
            this.feature = feature;
            // The defaults give Visible when on and Collapsed when off, so a disabled feature
            // takes no layout space.
            On = Visibility.Visible;
            Off = Visibility.Collapsed;
        }

        public Visibility On { get; set; }
        public Visibility Off { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Evaluated once at load time. In strict mode an unknown name throws
            // FeatureToggleException here, while the XAML is being parsed.
            return FeatureToggle.Instance[feature] ? On : Off;
        }
    }
}
