/*
 * Builds one SQLite connection string at construction and then opens connections from it on
 * demand. Settings are layered in order: built-in fallback values first, then any app setting
 * whose key names a property of SQLiteConnectionStringBuilder, then the sync and journal modes
 * passed to the constructor. Each value reaches the builder through reflection and is converted
 * from its string form when its type differs from the property's type. Create opens a new
 * connection and enables recursive triggers on it before handing it to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Selsatia.BaseSystem.Helper;
using log4net;

namespace Selsatia.Service.Configuration.Data
{
    public class SqliteConnectionFactory : IDbConnectionFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SqliteConnectionFactory));

        /// <summary>
        /// Written into the builder before any configuration is read. Each key must equal a builder
        /// property name exactly, because SetConnectionProperty looks it up by reflection. A later
        /// app setting or constructor argument with the same name replaces the value.
        /// </summary>
        private static readonly IDictionary<string, object> FallbackValues = new Dictionary<string, object>
        {
            { "CacheSize", 500 },
            { "PageSize", 4096 },
            { "ForeignKeys", true },
            { "JournalMode", System.Data.SQLite.SQLiteJournalModeEnum.Delete },
            { "SyncMode", System.Data.SQLite.SynchronizationModes.Full },
            { "DefaultTimeout", 15 }
        };

        private readonly string connectionString;

        /// <summary>
        /// A null or empty path throws. An empty or unparsable mode string is ignored, so the app
        /// setting or fallback value stays in place.
        /// </summary>
        public SqliteConnectionFactory(string databaseFilepath, string syncModeString = null, string journalModeString = null)
        {
            if (string.IsNullOrEmpty(databaseFilepath))
            {
                throw new ArgumentException("databaseFilepath");
            }

            IDictionary<string, object> startParameterList = new Dictionary<string, object>();
            // Both keys are always added, with a null value when the string was empty or could not
            // be converted, so the lookups below can rely on them.
            startParameterList.Add(this.GetStartParameterValue<System.Data.SQLite.SynchronizationModes>("SyncMode", syncModeString));
            startParameterList.Add(this.GetStartParameterValue<System.Data.SQLite.SQLiteJournalModeEnum>("JournalMode", journalModeString));

            // The base string supplies Data Source and Version=3, and every other property is set
            // on top of it.
            var connStrBuilder = new System.Data.SQLite.SQLiteConnectionStringBuilder(
                CreateConnectString(databaseFilepath));

            foreach (var propName in FallbackValues.Keys)
            {
                SetConnectionProperty(connStrBuilder, propName, FallbackValues[propName]);
            }

            // Every app setting key is tried as a builder property; unmatched names are skipped.
            // Non-null constructor arguments are applied afterwards, whether or not AppSettings has their key.
            foreach (string propName in ConfigurationManager.AppSettings)
            {
                // A converted constructor argument is used in place of the app setting with the
                // same key. Otherwise the raw string from AppSettings is passed on and converted
                // in SetConnectionProperty.
                var startValue = startParameterList.ContainsKey(propName) && (startParameterList[propName] != null)
                    ? startParameterList[propName]
                    : this.GetConfigValueFromStartArgsOrAppSettings(propName);
                SetConnectionProperty(connStrBuilder, propName, startValue);
            }

            foreach (var startParameter in startParameterList.Where(p => p.Value != null))
            {
                SetConnectionProperty(connStrBuilder, startParameter.Key, startParameter.Value);
            }

            // The finished string is the factory's only state, and every Create reuses it.
            connectionString = connStrBuilder.ConnectionString;
        }

        public IDbConnection Create()
        {
            var connection = new System.Data.SQLite.SQLiteConnection(connectionString);
            // The connection is returned already open, and the caller must dispose it.
            connection.Open();
            CreateRecursiveTriggerPragma(connection);

            return connection;
        }

        /// <summary>
        /// SQLite keeps recursive_triggers per connection, so it has to be set on every connection
        /// that Create opens.
        /// </summary>
        private static void CreateRecursiveTriggerPragma(System.Data.SQLite.SQLiteConnection connection)
        {
            using (var pragmaCmd = new System.Data.SQLite.SQLiteCommand(connection))
            {
                pragmaCmd.CommandText = "PRAGMA recursive_triggers = 1;";
                // A setting changes no rows: 0, or -1 where the provider counts no changes.
                var pragmaResult = pragmaCmd.ExecuteNonQuery();
                if (pragmaResult > 0)
                {
                    throw new Exception(string.Format("CreatePragmaRecursiveTrigger sql command could no be executed [result={0}]", pragmaResult));
                }
            }
        }

        private static void SetConnectionProperty(System.Data.SQLite.SQLiteConnectionStringBuilder target, string propertyName, object propertyValue)
        {
            // Type.GetProperty is case-sensitive and finds only public properties, so an app
            // setting key such as "cachesize" matches nothing and is skipped.
            var propInfo = typeof(System.Data.SQLite.SQLiteConnectionStringBuilder).GetProperty(propertyName);

            if (propInfo != null)
            {
                // A value of another type is converted through its string form. For example, an
                // app setting "2000" for CacheSize is a string set against an int property and
                // becomes the int 2000, while the fallback 500 is already an int and passes
                // through unchanged.
                var convertedValue = propInfo.PropertyType != propertyValue.GetType()
                    ? ConvertFromString(propInfo.PropertyType, propertyValue.ToString())
                    : propertyValue;

                // A failed conversion yields null, whose interpolation is empty, so it falls to
                // the debug log and the property keeps its earlier value.
                if (!string.IsNullOrEmpty($"{convertedValue}"))
                {
                    // A converter result whose type is not exactly the property type is dropped
                    // without any log entry.
                    if (propInfo.PropertyType == convertedValue.GetType())
                    {
                        propInfo.SetValue(target, convertedValue);
                    }
                }
                else
                {
                    Log.Debug($"Connection property {propertyName} was ot set because {propertyValue} is not a valid value.");
                }
            }
        }

        private static object ConvertFromString(Type targetType, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var converter = TypeDescriptor.GetConverter(targetType);
                try
                {
                    // Parsing in the invariant culture reads numbers the same way on every machine
                    // locale. If the converter yields null, Convert.ChangeType is tried on the raw
                    // string.
                    return converter.ConvertFromInvariantString(value) ?? Convert.ChangeType(value, targetType);
                }
                catch (Exception e)
                {
                    // The error is logged and swallowed, so the caller receives null rather than
                    // an exception.
                    Log.Error($"Failed to convert {value} into {targetType.Name} ({e.Message}).");
                }
            }

            return null;
        }

        /// <summary>
        /// For the path "config.db" this yields "Data Source=config.db;Version=3;".
        /// </summary>
        private static string CreateConnectString(string filePath) => string.Format(CultureInfo.InvariantCulture, "Data Source={0};Version=3;", filePath);

        /// <summary>
        /// The constructor calls this without a start value, so in practice it only reads the app
        /// setting.
        /// </summary>
        private string GetConfigValueFromStartArgsOrAppSettings(string propertyName, string startValue = null) => string.IsNullOrEmpty(startValue)
                ? this.GetConfigValueFromAppSettings(propertyName)
                : startValue;

        /// <summary>
        /// Takes the first value when a key holds several, and returns null when the key is
        /// missing.
        /// </summary>
        private string GetConfigValueFromAppSettings(string propertyName) => ConfigurationManager.AppSettings.GetValues(propertyName)?.FirstOrDefault();

        /// <summary>
        /// Turns a constructor string into a typed pair for the start parameter list. For example,
        /// "Full" for SynchronizationModes becomes SynchronizationModes.Full. An empty string, or
        /// any exception from the conversion or the cast, gives a pair with a null value, so the
        /// key is still present.
        /// </summary>
        private KeyValuePair<string, object> GetStartParameterValue<TParameter>(string connectionParameter, string stringValue)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                try
                {
                    var value = (TParameter)ConvertFromString(typeof(TParameter), stringValue);
                    if (value != null)
                    {
                        return new KeyValuePair<string, object>(connectionParameter, value);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(
                        "unable to set " + stringValue + " for " + connectionParameter +
                        ". Exception message: " + e.Message);
                }
            }
            return new KeyValuePair<string, object>(connectionParameter, null);
        }
    }
}
