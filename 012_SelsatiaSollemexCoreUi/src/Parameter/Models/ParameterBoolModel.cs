using Selsatia.Sollemex.Core.Contracts.Parameter;
using System;
using System.Globalization;
using System.Text;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Boolean parameter. Incoming values are parsed with the invariant culture.
    /// </summary>
    public class ParameterBoolModel : ParameterModelBase, IParameterBoolModel
    {
        public bool Value
        {
            get => Get<bool>();
            set => Set(value);
        }

        #region ParameterModelBase

        public override string Type => "bool";

        /// <summary>
        /// Uses bool.ToString, which gives "True" or "False" and not lowercase text.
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
            // The invariant culture keeps parsing independent of the user's locale.
            Value = TypeConversion.ConvertToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Versucht den aktuellen Wert in einen bestimmten Datentyp auszulesen.
        /// </summary>
        /// <typeparam name="T">Erwarteter Datentyp</typeparam>
        /// <param name="result">Ergebnis der Operation. <value>null</value> bei Misserfolg</param>
        /// <returns><c>true</c> bei Erfolg, ansonsten <c>false</c></returns>
        public override bool TryGetValue<T>(out T result)
        {
            // Succeeds only when T is bool or a type that bool fits, such as object. A request for
            // string returns false, with no conversion attempted.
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
