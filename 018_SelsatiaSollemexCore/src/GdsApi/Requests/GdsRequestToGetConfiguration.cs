/*
 * Carries a configuration lookup: an identifier value and how that value is to be read, plus the
 * request id from the base class. Equality and hashing are redefined to use only those two fields.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to get configuration.
    /// </summary>
    public class GdsRequestToGetConfiguration : GdsRequestBase, IGdsRequestToGetConfiguration
    {
        /// <inheritdoc />
        public GdsApiIdentificationType IdentificationType { get; }

        /// <inheritdoc />
        public string IdentifierValue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToGetConfiguration"/> class.
        /// </summary>
        public GdsRequestToGetConfiguration(string identifierValue, GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id, string requestId = null)
            : base(requestId)
        {
            IdentifierValue = identifierValue;
            IdentificationType = identificationType;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var other = obj as GdsRequestToGetConfiguration;
            // Null, and any object that is not this class or a subclass of it, compares unequal.
            if (other == null)
                return false;

            // RequestId is left out here, unlike in the base class. Two requests with different
            // ids but the same identifier and type are therefore equal.
            return other.IdentifierValue == IdentifierValue && other.IdentificationType == IdentificationType;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Folds both compared fields into one hash with the 17/23 multiplier scheme, so equal
            // requests get equal hashes.
            var hash = 17;
            hash = hash * 23 + IdentifierValue.GetHashCode();
            hash = hash * 23 + IdentificationType.GetHashCode();
            return hash;
        }
    }
}
