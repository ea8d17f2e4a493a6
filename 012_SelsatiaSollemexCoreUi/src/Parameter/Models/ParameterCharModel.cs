using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Single-character parameter.
    /// </summary>
    public class ParameterCharModel : ParameterModelBase, IParameterCharModel
    {
        public char Value
        {
            get => Get<char>();
            set => Set(value);
        }
        #region ParameterModelBase

        public override string Type => "char";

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
            // Only the first character of the converted text is kept. For example, "abc" becomes
            // 'a'. Empty or null text gives '\0'.
            Value = TypeConversion.ConvertToString(value, CultureInfo.InvariantCulture).FirstOrDefault();
        }

        /// <summary> 
        /// Versucht den aktuellen Wert in einen bestimmten Datentyp auszulesen.
        /// </summary>
        /// <typeparam name="T">Erwarteter Datentyp</typeparam>
        /// <param name="result">Ergebnis der Operation. <value>null</value> bei Misserfolg</param>
        /// <returns><c>true</c> bei Erfolg, ansonsten <c>false</c></returns>
        public override bool TryGetValue<T>(out T result)
        {
            // Succeeds only for char or a compatible type. A request for string returns false.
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
