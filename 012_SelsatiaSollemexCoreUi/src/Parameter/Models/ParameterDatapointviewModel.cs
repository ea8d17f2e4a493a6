using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Data-point view selection. Each entry in Values maps filter fields to text, and Value is the
    /// chosen view as text.
    /// </summary>
    public class ParameterDatapointviewModel : ParameterModelBase, IParameterDatapointviewModel
    {
        public IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>>? Values { get; set; }

        public string Value
        {
            get => Get<string>();
            set => Set(value);
        }
        #region ParameterModelBase

        public override string Type => "datapointview";

        /// <summary>
        /// Returns the stored text as it is. This is null until a value is set.
        /// </summary>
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
            // The conversion to text uses the invariant culture, so the stored form is the same on
            // every locale.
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
