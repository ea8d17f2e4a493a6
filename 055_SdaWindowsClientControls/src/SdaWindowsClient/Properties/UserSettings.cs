using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace SdaWindowsClient.Properties
{
    /// <summary>
    /// The client's user-scoped settings, kept by the framework's settings provider in the user's
    /// configuration file. The saved password is stored protected for the current user.
    /// </summary>
    public sealed class UserSettings : ApplicationSettingsBase
    {
        public static UserSettings Default { get; } = (UserSettings)Synchronized(new UserSettings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserName
        {
            get { return (string)this[nameof(UserName)]; }
            set { this[nameof(UserName)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string QuickConnectId
        {
            get { return (string)this[nameof(QuickConnectId)]; }
            set { this[nameof(QuickConnectId)] = value; }
        }

        /// <summary>Comma-separated quick-connect ids.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RecentlyUsedQcIds
        {
            get { return (string)this[nameof(RecentlyUsedQcIds)]; }
            set { this[nameof(RecentlyUsedQcIds)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ConnectControlSelectedTabIndex
        {
            get { return (int)this[nameof(ConnectControlSelectedTabIndex)]; }
            set { this[nameof(ConnectControlSelectedTabIndex)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowOnlyActiveConnectors
        {
            get { return (bool)this[nameof(ShowOnlyActiveConnectors)]; }
            set { this[nameof(ShowOnlyActiveConnectors)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool AutoReconnect
        {
            get { return (bool)this[nameof(AutoReconnect)]; }
            set { this[nameof(AutoReconnect)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool SavePasswordOfLastUser
        {
            get { return (bool)this[nameof(SavePasswordOfLastUser)]; }
            set { this[nameof(SavePasswordOfLastUser)] = value; }
        }

        /// <summary>Timeout of the relay's calls in seconds.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("20")]
        public uint SdaTimeout
        {
            get { return (uint)this[nameof(SdaTimeout)]; }
            set { this[nameof(SdaTimeout)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ExtendedLogging
        {
            get { return (bool)this[nameof(ExtendedLogging)]; }
            set { this[nameof(ExtendedLogging)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SavedPassword
        {
            get { return (string)this[nameof(SavedPassword)]; }
            set { this[nameof(SavedPassword)] = value; }
        }

        public static string ReadPassword()
        {
            if (string.IsNullOrEmpty(Default.SavedPassword))
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(ProtectedData.Unprotect(
                Convert.FromBase64String(Default.SavedPassword), null, DataProtectionScope.CurrentUser));
        }

        public static void SavePassword(string password)
        {
            Default.SavedPassword = Convert.ToBase64String(ProtectedData.Protect(
                Encoding.UTF8.GetBytes(password ?? string.Empty), null, DataProtectionScope.CurrentUser));
            Default.Save();
        }

        public static void ClearSavedPassword()
        {
            Default.SavedPassword = string.Empty;
            Default.Save();
        }
    }
}
