using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System;
using System.Text;
using System.Globalization;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Integer parameter with a range, resolution and unit. None of these limits is applied when a
    /// value is set.
    /// </summary>
    public class ParameterIntModel : ParameterModelBase, IParameterIntModel
    {
        public int Resolution
        {
            get => Get<int>();
            set => Set(value);
        }
        public string? Unit
        {
            get => Get<string>();
            set => Set(value);
        }
        public int Value
        {
            get => Get<int>();
            set => Set(value);
        }
        public int Min
        {
            get => Get<int>();
            set => Set(value);
        }
        public int Max
        {
            get => Get<int>();
            set => Set(value);
        }
        #region ParameterModelBase

        /// <summary>
        /// The type name is "integer", not "int".
        /// </summary>
        public override string Type => "integer";

        /// <summary>
        /// Uses the current culture's formatting. The float model formats with the invariant
        /// culture instead.
        /// </summary>
        public override string? ValueString => Value.ToString();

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
            // Converts any input to an integer using the invariant culture.
            Value = TypeConversion.ConvertToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Versucht den aktuellen Wert in einen bestimmten Datentyp auszulesen.
        /// </summary>
        /// <typeparam name="T">Erwarteter Datentyp</typeparam>
        /// <param name="result">Ergebnis der Operation. <value>null</value> bei Misserfolg</param>
        /// <returns><c>true</c> bei Erfolg, ansonsten <c>false</c></returns>
        public override bool TryGetValue<T>(out T result)
        {
            // Succeeds only for int or a compatible type. A request for long or double returns
            // false.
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
