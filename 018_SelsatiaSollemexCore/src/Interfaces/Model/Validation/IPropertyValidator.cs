using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Interfaces.Model.Validation
{
    /// <summary>
    /// Validates property values against a set of existing values.
    /// </summary>
    public interface IPropertyValidator
    {
        #region Public Methods

        /// <summary>
        /// Validates a value against the existing values.
        /// </summary>
        /// <param name="values">The existing values.</param>
        /// <param name="validatingValue">The value to validate.</param>
        /// <returns><c>true</c> if the value is valid; otherwise, <c>false</c>.</returns>
        bool Validate(IEnumerable<string> values, string validatingValue);

        /// <summary>
        /// Creates a valid value based on a base value.
        /// </summary>
        /// <param name="names">The existing names.</param>
        /// <param name="baseValue">The value the created value is based on.</param>
        /// <returns>A valid value.</returns>
        string CreateValidValue(IEnumerable<string> names, string baseValue);

        #endregion
    }
}
