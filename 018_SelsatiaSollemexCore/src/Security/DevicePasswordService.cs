/*
 * Keeps an in-memory map from device id to SecureString password and applies password changes to a
 * device over a pooled connection. Overloads that take a device model read only its DeviceId and
 * delegate to the string versions. ApplyNewPassword sends the change using the stored password as
 * the old one. Only on success does it replace the stored entry with the new password. The nested
 * decorator forwards every call to a wrapped service, but falls back to the cached project
 * password when no device password is stored.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Security;

using log4net;

using Selsatia.Sollemex.Universal.Logging;

using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Security
{
    public class DevicePasswordService : IDevicePasswordService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DevicePasswordService));

        private readonly IStatefulConnectionPool connectionPool;

        /// <summary>
        /// Holds one entry per device id; keys use the default case-sensitive string comparison.
        /// </summary>
        private readonly Dictionary<string, SecureString> devicePasswordDictionary = new Dictionary<string, SecureString>();

        public DevicePasswordService(IStatefulConnectionPool connectionPool)
        {
            this.connectionPool = connectionPool;
        }

        public string DefaultUserName => "device";

        public SecureString GetPassword(IPhysicalDeviceModel deviceModel)
        {
            return this.GetPassword(deviceModel.DeviceId);
        }

        public SecureString GetPassword(string deviceId)
        {
            // Returns null rather than throwing for an unknown device id.
            return this.devicePasswordDictionary.ContainsKey(deviceId) ? this.devicePasswordDictionary[deviceId] : null;
        }

        public void AddNewPassword(string deviceId, SecureString password)
        {
            if (password != null)
            {
                Log.Debug($"adding new password to device {deviceId}");
                // Dictionary.Add throws ArgumentException if the id already has a password, so
                // replacing one has to go through UpdatePassword.
                this.devicePasswordDictionary.Add(deviceId, password);
            }
            else
            {
                throw new ArgumentNullException(nameof(password));
            }
        }

        public void AddNewPassword(IPhysicalDeviceModel deviceModel, SecureString password)
        {
            this.AddNewPassword(deviceModel.DeviceId, password);
        }

        public void UpdatePassword(string deviceId, SecureString password)
        {
            Log.Debug($"Updating password of device {deviceId}");
            // Removing first is what lets Add succeed for an id that already has an entry. With a
            // null password the old entry is removed and then the call throws, leaving the device
            // without a stored password.
            this.RemovePassword(deviceId);
            this.AddNewPassword(deviceId, password);
        }

        public void RemovePassword(string deviceId)
        {
            Log.Debug($"removing password of device {deviceId}");
            // ContainsKey guards the Remove, so an unknown id is a no-op apart from the first log
            // message.
            if (this.devicePasswordDictionary.ContainsKey(deviceId) && this.devicePasswordDictionary.Remove(deviceId))
            {
                Log.Debug($"removing password of device {deviceId} succeeded");
            }
        }

        public void RemovePassword(IPhysicalDeviceModel deviceModel)
        {
            this.RemovePassword(deviceModel.DeviceId);
        }

        public bool Contains(string deviceId)
        {
            return this.devicePasswordDictionary.ContainsKey(deviceId);
        }

        public bool Contains(IPhysicalDeviceModel deviceModel)
        {
            return this.Contains(deviceModel.DeviceId);
        }

        public Task<IConnectionCommandResult<IGdsResponseForChangePassword>> ApplyNewPassword(
            string deviceId,
            SecureString newPassword)
        {
            // With no stored password, the new password is also sent as the old one. For example,
            // a device without an entry gets ChangePassword with old and new both set to
            // newPassword.
            return this.ApplyNewPassword(deviceId, this.GetPassword(deviceId) ?? newPassword, newPassword);
        }

        private async Task<IConnectionCommandResult<IGdsResponseForChangePassword>> ApplyNewPassword(
            string deviceId,
            SecureString oldPassword,
            SecureString newPassword)
        {
            var connection = connectionPool.GetConnection(deviceId);

            // The account name sent to the device is DefaultUserName.
            var result = await connection.ChangePassword(DefaultUserName, oldPassword, newPassword, true, false)
                                         .ConfigureAwait(false);

            // The local map changes only after the device reports success, so a failed call keeps
            // the previously stored password.
            if (result.Success)
            {
                this.UpdatePassword(deviceId, newPassword);
            }
            else
            {
                Log.Error($"Failed to apply new password. Task returned: {result.Success}");
            }

            return result;
        }

        internal void UpdatePassword(IPhysicalDeviceModel deviceModel, SecureString password)
        {
            this.UpdatePassword(deviceModel.DeviceId, password);
        }

        /// <summary>
        /// Nested inside DevicePasswordService so it can call that class's private three-argument
        /// ApplyNewPassword, which C# allows for nested types.
        /// </summary>
        internal class DevicePasswordServiceProjectPasswordDecorator : IDevicePasswordService
        {
            private readonly IDevicePasswordService decorated;

            private readonly IProjectPasswordService projectPasswordService;

            public DevicePasswordServiceProjectPasswordDecorator(
                IDevicePasswordService devicePasswordService,
                IProjectPasswordService projectPasswordService)
            {
                // Wrapping one decorator in another is rejected at construction.
                if (devicePasswordService is DevicePasswordServiceProjectPasswordDecorator)
                {
                    throw new ArgumentException(nameof(devicePasswordService), "should not decorate it self");
                }

                this.decorated = devicePasswordService;
                this.projectPasswordService = projectPasswordService;
            }

            public string DefaultUserName => this.decorated.DefaultUserName;

            public SecureString GetPassword(string deviceId)
            {
                var password = this.decorated.GetPassword(deviceId);
                // Fallback: with no device entry, the project's cached password is returned, and
                // that may also be null.
                if (password == null)
                {
                    password = this.projectPasswordService.GetCachedPassword();
                }

                return password;
            }

            public SecureString GetPassword(IPhysicalDeviceModel deviceModel)
            {
                return this.GetPassword(deviceModel.DeviceId);
            }

            public void AddNewPassword(string deviceId, SecureString password)
            {
                this.decorated.AddNewPassword(deviceId, password);
            }

            public void AddNewPassword(IPhysicalDeviceModel deviceModel, SecureString password)
            {
                this.decorated.AddNewPassword(deviceModel, password);
            }

            public void UpdatePassword(string deviceId, SecureString password)
            {
                this.decorated.UpdatePassword(deviceId, password);
            }

            public void RemovePassword(string deviceId)
            {
                this.decorated.RemovePassword(deviceId);
            }

            public void RemovePassword(IPhysicalDeviceModel deviceModel)
            {
                this.decorated.RemovePassword(deviceModel);
            }

            public bool Contains(string deviceId)
            {
                return this.decorated.Contains(deviceId);
            }

            public bool Contains(IPhysicalDeviceModel deviceModel)
            {
                return this.decorated.Contains(deviceModel);
            }

            public Task<IConnectionCommandResult<IGdsResponseForChangePassword>> ApplyNewPassword(
                string deviceId,
                SecureString newPassword)
            {
                // The old password is the one GetPassword gives, with its project password fallback.
                var inner = this.decorated as DevicePasswordService;
                // Any other wrapped implementation receives only the two-argument call, so the
                // project password fallback does not reach its choice of old password.
                return inner != null
                    ? inner.ApplyNewPassword(deviceId, this.GetPassword(deviceId) ?? newPassword, newPassword)
                    : this.decorated.ApplyNewPassword(deviceId, newPassword);
            }
        }
    }
}
