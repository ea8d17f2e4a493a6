using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions.Parameter
{
    using System.Globalization;

    /// <summary>
    /// Describes a string based parameter
    /// </summary>
    /// <seealso cref="IParameterModel" />
    public class ParameterStringModel : ParameterModelBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStringModel"/> class.
        /// </summary>
        public ParameterStringModel()
        {
            // Starts as empty rather than null, so ValueString and serialization always have text.
            this.Value = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get
            {
                // Storage goes through the base class Get and Set, keyed by this property's name.
                return this.Get<string>();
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
        public override string Type => "string";

        /// <summary>
        /// Gets the value as string.
        /// </summary>
        /// <value>
        /// The value as string.
        /// </value>
        public override string ValueString => this.Value;

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        public override void SetValue<T>(T value)
        {
            // Any input is turned into text with the invariant culture, so a double like 1.5
            // becomes "1.5" rather than "1,5".
            this.Value = value.ConvertToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
