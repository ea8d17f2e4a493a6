/*
 * Version-2 credentials provider that accepts credential text only when it matches a fixed
 * sixteen-character syntax, and then takes the whole text as the password. Device content and
 * validated text go through the same check, and declined text yields a bare credentials object and
 * false.
 */
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
    public class DeviceCredentialsPasswordOnlyProvider : IDeviceCredentialsProvider
    {
        /// <summary>
        /// Exactly 16 characters drawn from the listed symbols, uppercase letters other than I, O
        /// and Q, lowercase letters other than l, and digits 2 to 9; a 15- or 17-character text, or
        /// one containing 0, does not match.
        /// </summary>
        private static readonly Regex SyntaxExpression = new Regex(@"^[!#%+:?@ABCDEFGHJKLMNPRSTUVWXYZabcdefghijkmnopqrstuvwxyz2-9]{16}$");

        public int Version => 2;

        public bool TryGetCredentials(IPhysicalDeviceModel device, out IDeviceCredentials credentials)
        {
            return this.TryGetCredentialsInternal(
                device.DeviceCredentialsContent,
                out credentials);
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
            // The empty check comes first, so null content never reaches IsMatch and is simply
            // declined.
            if (!string.IsNullOrEmpty(content) && SyntaxExpression.IsMatch(content))
            {
                credentials = new DeviceCredentialsPasswordOnly
                {
                    Result = DeviceCredentialsResult.Success,
                    Password = content
                };

                return true;
            }

            credentials = new DeviceCredentials();

            return false;
        }
    }
}
