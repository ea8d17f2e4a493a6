/*
 * Reads the bootstrapper settings from the application's appSettings section in one Load call.
 * Load derives the service URLs, the chunking flag, the two storage modes and the database path,
 * then copies every raw key/value pair into Values. The public setters are private, so these
 * properties stay null or false until Load runs. XmlSchemaValidation is the exception, because its
 * backing field starts out true.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

namespace Selsatia.Service.Configuration.IoC
{
    using System;

    using Selsatia.BaseSystem.IO;

    public class AppConfigBootstrapperConfiguration : IIocBootstrapperConfiguration
    {
        /// <summary>
        /// Starts as true so that a missing or empty XmlSchemaValidation setting leaves validation
        /// on; only a non-empty setting can change it.
        /// </summary>
        private bool xmlSchemaValidation = true;

        public string DatabaseFilePath { get; private set; }

        public string ConfigurationServiceAbsoluteUrl { get; private set; }

        public string ConfigurationServiceRelativeUrl { get; private set; }

        public bool SendHttpChunked { get; private set; }

        public string SyncMode { get; private set; }

        public string JournalMode { get; private set; }

        public IEnumerable<KeyValuePair<string, string>> Values { get; private set; }

        public bool XmlSchemaValidation
        {
            get
            {
                return this.xmlSchemaValidation;
            }
        }

        public void Load(Assembly buildAssembly)
        {
            // BaseUrl must exist, since the indexer yields null for a missing key and TrimEnd
            // would then throw; trailing slashes are cut so the join below uses exactly one '/'.
            this.ConfigurationServiceRelativeUrl = ConfigurationManager.AppSettings["BaseUrl"].TrimEnd('/');
            // Example: Binding "B" and BaseUrl "/svc/" give relative "/svc" and absolute "B/svc".
            this.ConfigurationServiceAbsoluteUrl = $"{ConfigurationManager.AppSettings["Binding"]}/{this.ConfigurationServiceRelativeUrl.TrimStart('/')}";
            // Convert.ToBoolean returns false for a null string, so a missing key means no
            // chunking; text other than true/false throws FormatException.
            this.SendHttpChunked = Convert.ToBoolean(ConfigurationManager.AppSettings["SendHttpChunked"]);

            this.SyncMode = ConfigurationManager.AppSettings["SyncMode"];
            this.JournalMode = ConfigurationManager.AppSettings["JournalMode"];

            var xmlSchemaValidationSettings = ConfigurationManager.AppSettings["XmlSchemaValidation"];
            if (!string.IsNullOrEmpty(xmlSchemaValidationSettings))
            {
                this.xmlSchemaValidation = Convert.ToBoolean(xmlSchemaValidationSettings);
            }

            this.DatabaseFilePath = DirectoryHelper.SubstitueFilePath(ConfigurationManager.AppSettings["Db"], buildAssembly);

            // Snapshot of every appSettings entry in AllKeys order, including the keys already
            // mapped above.
            var values = new List<KeyValuePair<string, string>>();
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                values.Add(new KeyValuePair<string, string>(key, ConfigurationManager.AppSettings.Get(key)));
            }

            this.Values = values;
        }
    }
}
