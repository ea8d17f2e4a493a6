using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to get a value of a module.
    /// </summary>
    public class GdsRequestToGetValue : GdsRequestBase, IGdsRequestToGetValue
    {
        /// <inheritdoc />
        public GdsApiIdentificationType IdentificationType { get; }

        /// <inheritdoc />
        public string IdentifierValue { get; }
        /// <inheritdoc />
        public bool? Interal { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToGetValue"/> class.
        /// </summary>
        public GdsRequestToGetValue(string identifierValue, GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id, bool? @internal = null, string requestId = null)
            : base(requestId)
        {
            // The flag is nullable so that an unset internal option can be told apart from an
            // explicit false.
            IdentifierValue = identifierValue;
            IdentificationType = identificationType;
            Interal = @internal;
        }
    }
}
