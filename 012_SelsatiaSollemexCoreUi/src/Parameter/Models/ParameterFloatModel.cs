using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System;
using System.Globalization;
using System.Text;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Floating-point parameter with a range, resolution, unit and display digits. None of these
    /// limits is enforced when a value is set.
    /// </summary>
    public class ParameterFloatModel : ParameterModelBase, IParameterFloatModel
    {
        public double Resolution
        {
            get => Get<double>();
            set => Set(value);
        }
        public string? Unit
        {
            get => Get<string>();
            set => Set(value);
        }
        public int DecimalDigits
        {
            get => Get<int>();
            set => Set(value);
        }
        public double Value
        {
            get => Get<double>();
            set => Set(value);
        }
        public double Min
        {
            get => Get<double>();
            set => Set(value);
        }
        public double Max
        {
            get => Get<double>();
            set => Set(value);
        }

        #region ParameterModelBase

        public override string Type => "float";

        /// <summary>
        /// Formats with the invariant culture, so 1.5 becomes "1.5" on every locale and never
        /// "1,5".
        /// </summary>
        public override string? ValueString => TypeConversion.ConvertToString(Value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Setzt den aktuellen Wert
        /// </summary>
        /// <typeparam name="T">Datentyp des aktuellen Werts</typeparam>
        /// <param name="value">Aktueller Wert</param>
        /// <remarks>
        /// Wird der Wert von außerhalb aktualisiert, wird dieser Methode der Wert übergeben. Werte, die nicht dem <see cref="IParameterModel.Type" />
        /// entsprechen, sollen von der Implementierung in den Zieltyp
        /// konvertiert werden.
        /// </remarks>
        public override void SetValue<T>(T value)
        {
            // Parsing with the invariant culture expects a dot as the decimal separator, as in
            // "2.5".
            Value = TypeConversion.ConvertToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Versucht den aktuellen Wert in einen bestimmten Datentyp auszulesen.
        /// </summary>
        /// <typeparam name="T">Erwarteter Datentyp</typeparam>
        /// <param name="result">Ergebnis der Operation. <value>null</value> bei Misserfolg</param>
        /// <returns><c>true</c> bei Erfolg, ansonsten <c>false</c></returns>
        public override bool TryGetValue<T>(out T result)
        {
            // Succeeds only for double or a compatible type such as object. A request for float or
            // string returns false.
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
