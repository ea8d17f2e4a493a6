/*
 * Picks the JSON serializer for a device package from the Configuring-Components channel version
 * that the base class reads from that package. Each registered serializer is asked whether it can
 * serialize that version, and exactly one may claim it. If two claim it, SingleOrDefault throws
 * InvalidOperationException. A missing version, or no claimant, logs an error and returns the
 * default serializer. That serializer's empty output makes the configure service skip the data
 * point write.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.ConfigurationChannel
{
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using System.Collections.Generic;
    using Interfaces;
    using GdsResponseHandling;
    using log4net;
    using Universal.Logging;
    using System;
    using System.Linq;

    internal class ConfiguringComponentsJsonSerializerProvider : GdsConfigureChannelProviderBase, IConfiguringComponentsJsonSerializerProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfiguringComponentsJsonSerializerProvider));

        /// <summary>
        /// Default serializer returned when no versioned one fits. CreateJson always gives an empty
        /// string. CanSerialize throws because this class is never meant to be picked by version.
        /// </summary>
        internal class ConfiguringComponentsJsonDefaultEmptySerializer : IConfiguringComponentsJsonDefaultEmptySerializer
        {
            public bool CanSerialize(Version gdsDeviceChannelComponentsStateVersion)
            {
                throw new NotSupportedException("This class shall return an empty JSON file when it is called. Invoking CanParse makes no sense. Do NOT register this class as IGdsComponentsStateResponseParser");
            }

            public string CreateJson(IEnumerable<IConfigurableCommissioningComponent> components)
            {
                return string.Empty;
            }
        }

        private readonly IEnumerable<IConfiguringComponentsJsonSerializer> configuringComponentsJsonSerializers;
        private readonly IConfiguringComponentsJsonDefaultEmptySerializer defaultEmptySerializer;

        public ConfiguringComponentsJsonSerializerProvider(IProjectDevicePackageCollection devicePackageInformationCollection, IEnumerable<IConfiguringComponentsJsonSerializer> serializers, IConfiguringComponentsJsonDefaultEmptySerializer defaultSerializer) : base(devicePackageInformationCollection)
        {
            defaultEmptySerializer = defaultSerializer;
            configuringComponentsJsonSerializers = serializers;
        }

        /// <summary>
        /// The serializer is resolved again on every indexer access; nothing is cached.
        /// </summary>
        public IConfiguringComponentsJsonSerializer this[string devicePackageId] => GetSerializer(devicePackageId);

        private IConfiguringComponentsJsonSerializer GetSerializer(string devicePackageId)
        {
            Version version = GetGdsDeviceChannelComponentsStateVersion(devicePackageId);
            if(version == null)
            {
                Log.Error($"Gds-Device-Channel.Configuring-Components has no defined version in device package {devicePackageId}.");
                return defaultEmptySerializer;
            }
            IConfiguringComponentsJsonSerializer result = CreateSerializer(version);
            if (result != null)
            {
                return result;
            }
            Log.Error($"No JSON serializer found for {devicePackageId} and Gds-Device-Channel.Configuring-Components version {version}");
            return defaultEmptySerializer;
        }

        private IConfiguringComponentsJsonSerializer CreateSerializer(Version version)
        {
            // Every registered serializer is asked in turn. With none registered, or none
            // matching, the result is null.
            return configuringComponentsJsonSerializers.SingleOrDefault(s => s.CanSerialize(version));
        }
    }
}
