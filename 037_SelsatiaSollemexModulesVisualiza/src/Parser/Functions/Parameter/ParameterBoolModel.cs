/*
 * A boolean parameter tagged "bool" whose Value is kept in the base class's property store under
 * the name "Value".
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    using System.Globalization;
    using Sollemex.Universal;
    using Sollemex.Universal.Infrastructure.Mvvm;

    public class ParameterBoolModel : ParameterModelBase
    {
        public bool Value
        {
            get { return this.Get<bool>("Value"); }
            set { this.Set(value, "Value"); }
        }

        public override string Type
        {
            get { return "bool"; }
        }

        public override string ValueString
        {
            // Boolean.ToString gives the capitalised text "True" or "False".
            get { return this.Value.ToString(); }
        }

        public override void SetValue<T>(T value)
        {
            // Conversion uses the invariant culture, so the result does not depend on the
            // machine's locale.
            this.Value = TypeConversion.ConvertToBoolean(value, CultureInfo.InvariantCulture);
        }
    }
}
