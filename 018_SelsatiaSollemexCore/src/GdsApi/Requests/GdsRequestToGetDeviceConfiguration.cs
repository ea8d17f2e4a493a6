using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to get device configuration.
    /// </summary>
    public class GdsRequestToGetDeviceConfiguration : GdsRequestBase, IGdsRequestToGetDeviceConfiguration
    {
        /// <inheritdoc />
        public bool Ipc { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToGetDeviceConfiguration"/> class.
        /// </summary>
        public GdsRequestToGetDeviceConfiguration(bool ipc = true, string requestId = null)
            : base(requestId)
        {
            Ipc = ipc;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Only the Ipc flag counts, so all requests with the same flag are equal whatever
            // their ids.
            var other = obj as GdsRequestToGetDeviceConfiguration;
            if (other == null)
                return false;

            return other.Ipc == Ipc;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Bool hashes are 1 for true and 0 for false. So Ipc true gives 17*23+1 = 392, and
            // false gives 391.
            var hash = 17;
            hash = hash * 23 + Ipc.GetHashCode();
            return hash;
        }
    }
}
