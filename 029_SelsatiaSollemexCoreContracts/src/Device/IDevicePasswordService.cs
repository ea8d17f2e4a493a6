/*
 * Per-device password store keyed by device id, with overloads that take a device model instead;
 * passwords are held as SecureString. UpdatePassword and ApplyNewPassword accept only the id.
 * ApplyNewPassword is the only asynchronous member and returns a connection command result
 * wrapping the Gds change-password response.
 */
using System.Security;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDevicePasswordService
    {
        string DefaultUserName { get; }

        SecureString GetPassword(string deviceId);

        SecureString GetPassword(IPhysicalDeviceModel deviceModel);

        void AddNewPassword(string deviceId, SecureString password);

        void AddNewPassword(IPhysicalDeviceModel deviceModel, SecureString password);

        void UpdatePassword(string deviceId, SecureString password);

        void RemovePassword(string deviceId);

        void RemovePassword(IPhysicalDeviceModel deviceModel);

        bool Contains(string deviceId);

        bool Contains(IPhysicalDeviceModel deviceModel);

        Task<IConnectionCommandResult<IGdsResponseForChangePassword>> ApplyNewPassword(string deviceId, SecureString newPassword);
    }
}
