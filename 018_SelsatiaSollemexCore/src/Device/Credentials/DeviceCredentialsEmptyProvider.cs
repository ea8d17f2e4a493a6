/*
 * Version-1 credentials provider that accepts only null or empty credential text and answers it
 * with a success result carrying the fixed default password. Any other text is declined with a
 * bare credentials object and false. Reading a device's stored content and validating supplied
 * text share one parsing routine.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
    public class DeviceCredentialsEmptyProvider : IDeviceCredentialsProvider
    {
        public const string DefaultPassword = "device";

        /// <summary>
        /// As the lowest version here, the service, which orders providers by descending Version,
        /// asks it after version 2.
        /// </summary>
        public int Version => 1;

        public bool TryGetCredentials(IPhysicalDeviceModel device, out IDeviceCredentials credentials)
        {
            return this.TryGetCredentialsInternal(device.DeviceCredentialsContent, out credentials);
        }

        public bool TryValidateCredentials(IPhysicalDeviceModel device, string credentials, out DeviceCredentialsResult result)
        {
            if (this.TryGetCredentialsInternal(credentials, out var credsResult))
            {
                result = credsResult.Result;
                return true;
            }

            result = default;
            return false;
        }

        private bool TryGetCredentialsInternal(string content, out IDeviceCredentials credentials)
        {
            // Empty text is this provider's only success case, so any non-empty text is left for
            // other providers to decide.
            if (string.IsNullOrEmpty(content))
            {
                credentials = new DeviceCredentialsPasswordOnly
                {
                    Result = DeviceCredentialsResult.Success,
                    Password = DefaultPassword
                };

                return true;
            }

            credentials = new DeviceCredentials();

            return false;
        }
    }
}
