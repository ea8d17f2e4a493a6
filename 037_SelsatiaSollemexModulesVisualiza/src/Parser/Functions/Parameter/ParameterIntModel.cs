/*
 * An integer parameter tagged "integer" whose Value is kept in the property store; Resolution,
 * Unit, Min and Max are plain properties.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    using System.Globalization;
    using Sollemex.Universal;
    using Sollemex.Universal.Infrastructure.Mvvm;

    public class ParameterIntModel : ParameterModelBase
    {
        public int Resolution { get; set; }

        public string Unit { get; set; }

        public int Value
        {
            get { return this.Get<int>("Value"); }
            set { this.Set(value, "Value"); }
        }

        public override string Type
        {
            get { return "integer"; }
        }

        public override string ValueString
        {
            // int.ToString uses the current culture, whereas the float model formats with the
            // invariant culture.
            get { return this.Value.ToString(); }
        }

        public int Min { get; set; }

        public int Max { get; set; }

        public override void SetValue<T>(T value)
        {
            // Conversion uses the invariant culture, and Min and Max are not enforced here.
            this.Value = TypeConversion.ConvertToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
