using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SdaClientProtocolProxies;

namespace SdaWindowsClient.Properties
{
    /// <summary>
    /// Settings kept per user name (the connector used last), stored as one XML file in
    /// <see cref="FilePath"/> and read once.
    /// </summary>
    [Serializable]
    public class UsernameSettings
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(UsernameSettings));
        private static UsernameSettings _settings;

        public static string FilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SdaWindowsClient", "UsernameSettings.xml");

        public static UsernameSettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    if (File.Exists(FilePath))
                    {
                        using (var stream = File.OpenRead(FilePath))
                        {
                            _settings = (UsernameSettings)Serializer.Deserialize(stream);
                        }
                    }
                    else
                    {
                        _settings = new UsernameSettings();
                    }
                }

                return _settings;
            }
        }

        public List<UserSettingsEntry> Users { get; set; } = new List<UserSettingsEntry>();

        /// <summary>The entry of the user, created when there is none.</summary>
        public UserSettingsEntry this[string userName]
        {
            get
            {
                var entry = GetSettings(userName);
                if (entry == null)
                {
                    entry = new UserSettingsEntry { UserName = userName };
                    Users.Add(entry);
                }

                return entry;
            }
        }

        /// <summary>The entry of the user, or null when there is none.</summary>
        public UserSettingsEntry GetSettings(string userName)
        {
            return Users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                Serializer.Serialize(stream, Settings);
            }
        }
    }

    [Serializable]
    public class UserSettingsEntry
    {
        public string UserName { get; set; }

        public ServiceId LastUsedId { get; set; }
    }
}
