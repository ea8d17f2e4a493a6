using System;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Provides a base implementation of <see cref="IGdsRequest"/> that only contains generic approved message fields.
    /// </summary>
    public abstract class GdsRequestBase : IGdsRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestBase"/> class.
        /// </summary>
        protected GdsRequestBase(string requestId = null, GdsApiMessageFormat format = GdsApiMessageFormat.Default)
        {
            // A missing id gets a fresh GUID, so each request has its own id. Equality and the
            // hash code rest on this id alone.
            RequestId = requestId ?? Guid.NewGuid().ToString();
            Format = format;
        }

        /// <inheritdoc />
        public string RequestId { get; set; }

        /// <inheritdoc />
        public GdsApiMessageFormat Format { get; }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Requests of different types compare equal when their ids match.
            return (obj as IGdsRequest)?.RequestId == this.RequestId;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return this.RequestId.GetHashCode();
        }
    }
}
