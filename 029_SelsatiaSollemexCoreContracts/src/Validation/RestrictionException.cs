namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    using Selsatia.Sollemex.Universal.Exceptions;

    /// <summary>
    /// Restriction exception
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Universal.Exceptions.ExpectedException" />
    public class RestrictionException : ExpectedException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestrictionException"/> class.
        /// </summary>
        /// <param name="restrictionResultResult">The restriction result result.</param>
        public RestrictionException(IRestrictionResult restrictionResultResult)
        {
            // RestrictionResult must be set before Message or ToString is read, because both read
            // its error message. The public setter allows it to be replaced later.
            this.RestrictionResult = restrictionResultResult;
        }

        /// <summary>
        /// Gets or sets the restriction result.
        /// </summary>
        /// <value>
        /// The restriction result.
        /// </value>
        public IRestrictionResult RestrictionResult { get; set; }

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
        /// </returns>
        public override string Message => this.RestrictionResult.RestrictionErrorMessage;

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns only the restriction message, without the type name or stack trace that
            // Exception.ToString would include.
            return this.RestrictionResult.RestrictionErrorMessage;
        }
    }
}
