/*
 * A floating-point parameter tagged "float" whose double Value is kept in the property store, with
 * range and display settings as plain properties alongside it.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    using System.Globalization;
    using Sollemex.Universal;
    using Sollemex.Universal.Infrastructure.Mvvm;

    public class ParameterFloatModel : ParameterModelBase
    {
        /// <summary>
        /// Resolution, DecimalDigits, Min and Max are not consulted by SetValue, so values are
        /// neither rounded nor clamped here.
        /// </summary>
        public double Resolution { get; set; }

        public string Unit { get; set; }

        public int DecimalDigits { get; set; }

        public double Value
        {
            get { return this.Get<double>("Value"); }
            set { this.Set(value, "Value"); }
        }

        public override string Type
        {
            get { return "float"; }
        }
        
        public double Min { get; set; }

        public double Max { get; set; }

        public override string ValueString
        {
            // Formats with the invariant culture, unlike the bool and int models, so 1.5 is always
            // written with a point whatever the locale.
            get { return TypeConversion.ConvertToString(this.Value, CultureInfo.InvariantCulture); }
        }

        public override void SetValue<T>(T value)
        {
            // Text input is parsed with the invariant culture, so "1.5" reads as one and a half on
            // every machine.
            this.Value = TypeConversion.ConvertToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
