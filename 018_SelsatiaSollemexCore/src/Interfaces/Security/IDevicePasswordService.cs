/*
 * Stores and looks up device passwords as SecureString. Most operations come in two overloads, one
 * keyed by a device id string and one by a device model, while the default credentials are plain
 * properties.
 */
using System;
using System.Security;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Interfaces.Security
{
    public interface IDevicePasswordService
    {
        string DefaultUserName { get; }
        SecureString DefaultPassword { get; }
        /// <summary>
        /// GetProjectPassword is a read-only property, not a method, despite its verb-style name.
        /// </summary>
        SecureString GetProjectPassword { get; }
        SecureString GetPassword(String deviceId);
        SecureString GetPassword(IDeviceModel deviceModel);
        void AddNewPassword(String deviceId, SecureString password);
        void AddNewPassword(IDeviceModel deviceModel, SecureString password);
        /// <summary>
        /// Unlike the keyed overloads, this takes a device name and returns a SecureString.
        /// </summary>
        SecureString AskUserForPassword(string devicename);
        void UpdatePassword(String deviceId, SecureString password);
        void UpdatePassword(IDeviceModel deviceModel, SecureString password);
        void RemovePassword(String deviceId);
        void RemovePassword(IDeviceModel deviceModel);
        bool Contains(string deviceId);
        bool Contains(IDeviceModel deviceModel);
    }
}
