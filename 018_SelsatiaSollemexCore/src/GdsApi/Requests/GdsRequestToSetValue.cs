using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to set a value of a module.
    /// </summary>
    public class GdsRequestToSetValue : GdsRequestBase, IGdsRequestToSetValue
    {
        /// <inheritdoc />
        public GdsApiIdentificationType IdentificationType { get; }

        /// <inheritdoc />
        public string IdentifierValue { get; }
        /// <inheritdoc />
        public object Value { get; }
        /// <inheritdoc />
        public bool? Internal { get; }

        /// <inheritdoc />
        public bool? Response { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToSetValue"/> class.
        /// </summary>
        public GdsRequestToSetValue(object value, string identifierValue,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
            bool? internalValue = null, bool? response = null, string requestId = null)
            : base(requestId)
        {
            // Value is kept as an untyped object. The nullable flags let an unset internal or
            // response option be told apart from false.
            Value = value;
            IdentifierValue = identifierValue;
            IdentificationType = identificationType;
            Internal = internalValue;
            Response = response;
        }
    }
}
