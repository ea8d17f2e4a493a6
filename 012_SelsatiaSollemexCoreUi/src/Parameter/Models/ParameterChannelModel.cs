using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using System;
using System.Globalization;
using System.Text;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Channel selection parameter. Values lists the selectable channels, and Value holds the
    /// chosen one as text.
    /// </summary>
    public class ParameterChannelModel : ParameterModelBase, IParameterChannelModel
    {
        public string[]? Values { get; set; }

        /// <summary>
        /// The getter may return null before any value is set, even though the type is not
        /// nullable.
        /// </summary>
        public string Value 
        {
            get => Get<string>();
            set => Set(value);
        }
        #region ParameterModelBase

        public override string Type => "channel";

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
            // Every input is stored as text, so numbers are formatted with the invariant culture.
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
            // Succeeds only for T equal to string or one of its base types. A null Value fails the
            // pattern and returns false.
            if (Value is T value)
            {
                result = TypeConversion.Convert<T>(value, CultureInfo.CurrentCulture);
                return true;
            }

            result = default;
            return false;
        }

        #endregion
        public bool ShowDerived { get; set; }
        /// <summary>
        /// This property and ShowDerived are plain properties. Unlike Value, they do not go through
        /// Get/Set.
        /// </summary>
        public ParameterChannelSelectionType RestrictSelection { get; set; }
    }
}
