using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions.Parameter
{
    using System.Globalization;

    /// <summary>
    /// Describes a uint based parameter
    /// </summary>
    /// <seealso cref="IParameterModel" />
    public class ParameterUIntModel : ParameterModelBase
    {
        #region Public Properties

        /// <summary>
        /// The Step Value between two possible numbers
        /// </summary>
        public uint Resolution { get; set; }

        /// <summary>
        /// The physical unit of the value
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public uint Value
        {
            get
            {
                // The base Get returns the stored uint for this property.
                return this.Get<uint>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public override string Type => "unsigned";

        /// <summary>
        /// Gets the value as string.
        /// </summary>
        /// <value>
        /// The value as string.
        /// </value>
        public override string ValueString => this.Value.ToString();

        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>
        /// The minimum.
        /// </value>
        public uint Min { get; set; }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        /// <value>
        /// The maximum.
        /// </value>
        public uint Max { get; set; }


        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        public override void SetValue<T>(T value)
        {
            // Conversion uses the invariant culture, so text like "42" from XML gives 42 on any
            // locale.
            this.Value = value.ConvertToUInt32(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
