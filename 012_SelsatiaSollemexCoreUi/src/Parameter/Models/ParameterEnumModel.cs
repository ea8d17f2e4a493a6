using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System;
using System.Text;
using System.Globalization;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Enumeration parameter. Values lists the options, and Value holds the chosen option as text.
    /// </summary>
    public class ParameterEnumModel : ParameterModelBase, IParameterEnumModel
    {
        public string Value 
        {
            get => Get<string>();
            set => Set(value); 
        }
        public string[]? Values { get; set; }

        #region ParameterModelBase

        public override string Type => "enum";

        public override string? ValueString => Value; 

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
            // The value is stored as text without being checked against Values.
            Value = TypeConversion.ConvertToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Versucht den aktuellen Wert in einen bestimmten Datentyp auszulesen.
        /// </summary>
        /// <typeparam name="T">Erwarteter Datentyp</typeparam>
        /// <param name="result">Ergebnis der Operation. <value>null</value> bei Misserfolg</param>
        /// <returns><c>true</c> bei Erfolg, ansonsten <c>false</c></returns>
        public override bool TryGetValue<T>(out T result)
        {
            // Only string-compatible T succeeds. A null Value returns false.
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
