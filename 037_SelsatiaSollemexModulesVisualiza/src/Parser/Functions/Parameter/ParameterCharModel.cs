/*
 * A single-character parameter tagged "char" whose Value is kept in the property store.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter
{
    using System.Globalization;
    using System.Linq;
    using Sollemex.Universal;
    using Sollemex.Universal.Infrastructure.Mvvm;

    public class ParameterCharModel : ParameterModelBase
    {
        public char Value
        {
            get { return this.Get<char>("Value"); }
            set { this.Set(value, "Value"); }
        }

        public override string Type
        {
            get { return "char"; }
        }

        public override string ValueString
        {
            get { return this.Value.ToString(); }
        }

        public override void SetValue<T>(T value)
        {
            // Only the first character of the converted string is kept, and an empty string gives
            // '\0' through FirstOrDefault. Example: "abc" stores 'a'.
            this.Value = TypeConversion.ConvertToString(value, CultureInfo.InvariantCulture).FirstOrDefault();
        }
    }
}
