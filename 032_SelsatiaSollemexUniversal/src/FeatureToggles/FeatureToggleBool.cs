/*
 * A XAML markup extension that supplies a feature's flag as a property value, optionally passed
 * through a converter first.
 */
using System;
using System.Threading;
using System.Windows.Data;
using System.Windows.Markup;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    public class FeatureToggleBool : MarkupExtension
    {
        private readonly string feature;
        private IValueConverter converter;

        public FeatureToggleBool(string feature)
        {
            this.feature = feature;
        }

        public IValueConverter Converter
        {
            get => converter;
            set => converter = value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter != null)
            {
                // The converter receives the flag, a target type of bool, no parameter, and the
                // current thread's culture.
                return converter.Convert(FeatureToggle.Instance[feature], typeof(bool), null, Thread.CurrentThread.CurrentCulture);
            }

            // The value is read only when the XAML is loaded, so later changes to the toggle do
            // not update the property.
            return FeatureToggle.Instance[feature];
        }
    }
}
