using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System;
using System.Globalization;
using System.Text;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Reference to a channel, stored as text. Values lists the allowed references.
    /// </summary>
    public class ParameterChannelRefModel : ParameterModelBase, IParameterChannelRefModel
    {
        public string[]? Values { get; set; }

        public string Value
        {
            // The null-forgiving operator only silences the compiler. Before any value is set this
            // can still return null.
            get => Get<string>()!;
            set => Set(value);
        }

        #region ParameterModelBase

        public override string Type => "channelRef";

        public override string ValueString => Value;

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
            // Conversion uses the invariant culture, so the stored text does not depend on the
            // user's locale.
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
