/*
 * Holds a JSON array as a raw string without parsing it. Code outside the assembly can only change
 * it through SetValue, which converts any input to a string using the invariant culture.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System.Globalization;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterJsonArrayModel : ParameterModelBase, IParameterJsonArrayModel
    {
        public string? Value
        {
            get => Get<string>();
            // The internal setter leaves SetValue as the only public way to write the value.
            internal set => Set(value);
        }

        #region ParameterModelBase

        public override string Type => "jsonArray";

        public override string? ValueString => Value;

        public override void SetValue<T>(T value)
        {
            Value = TypeConversion.ConvertToString(value, CultureInfo.InvariantCulture);
        }

        public override bool TryGetValue<T>(out T result)
        {
            // The pattern match fails when Value is null, so an unset model returns false with a
            // default result. It succeeds only for T such as string or object, and then converts
            // with the current culture.
            if (Value is T value)
            {
                result = TypeConversion.Convert<T>(value, CultureInfo.CurrentCulture);
                return true;
            }

            result = default;
            return false;
        }
        #endregion
    }
}
