using System;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to register an application.
    /// </summary>
    public class GdsRequestToRegisterApplication : GdsRequestBase, IGdsRequestToRegisterApplication
    {
        /// <inheritdoc />
        public string ApplicationId { get; }

        /// <inheritdoc />
        public string InstanceId { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToRegisterApplication"/> class.
        /// </summary>
        /// <param name="applicationId">Represents the type of the application, that connects to the GDS</param>
        /// <param name="instanceId">Uniquely identifies the instance of the application, that connects to the GDS</param>
        /// <param name="requestId">Uniquely identifies the request</param>
        public GdsRequestToRegisterApplication(string applicationId = "OBVOBEX", string instanceId = null, string requestId = null)
            : base(requestId)
        {
            // Each registration built without an instance id gets its own GUID, so two instances
            // of one application are told apart. "OBVOBEX" is used when no application id is given.
            ApplicationId = applicationId;
            InstanceId = instanceId ?? Guid.NewGuid().ToString();
        }
    }
}
