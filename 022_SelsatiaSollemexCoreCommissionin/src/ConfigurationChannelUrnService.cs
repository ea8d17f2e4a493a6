/*
 * Resolves the addressing URN of a named data point on one fixed configuration channel. Each call
 * opens a repository, reads the channel's device data points, takes the first one whose logical
 * name matches and asks the addressing scheme for its URN. A missing data point is logged and
 * yields null. The nested class holds fixed dash-separated name strings such as the configuration
 * state and progress names.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning.Interfaces;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;

    internal class ConfigurationChannelUrnService : IConfigurationChannelUrnService
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationChannelUrnService));
        private readonly IChannelSimpleModel configurationChannel;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEntityAddressingScheme dataPointUrnService;

        public ConfigurationChannelUrnService(IRepositoryFactory repository, IChannelSimpleModel configurationChannel, IEntityAddressingScheme dataPointUrnService)
        {
            this.configurationChannel = configurationChannel;
            this.dataPointUrnService = dataPointUrnService;
            this.repositoryFactory = repository;
        }

        /// <summary>
        /// Returns null rather than throwing when the data point is absent or the child collection
        /// is null, so callers must check the result. The lookup goes to the repository on every
        /// call and nothing is cached.
        /// </summary>
        public string GetConfigurationUrn(string datapointName)
        {
            string configurationUrn = null;

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var children = repository.GetChildCollection<IDeviceDataPointModel>(this.configurationChannel, QualifiedName.DeviceDataPoints);
                // Matching is exact and case-sensitive on LogicalName, and only the first data
                // point is used if names repeat.
                var dataPoint = children?.FirstOrDefault(dp => dp.LogicalName.Equals(datapointName));

                if (dataPoint != null)
                {
                    configurationUrn = this.dataPointUrnService.GetUrn(dataPoint);
                }
                else
                {
                    // Although this is logged at Fatal level, execution continues and the method
                    // returns null.
                    Log.Fatal($"datapoint {datapointName} on channel {this.configurationChannel} not found. Some configuration aspects won't work.");
                }
            }

            return configurationUrn;
        }

        internal static class GdsDeviceComponentsConfiguration
        {
            public const string ConfigureComponents = "Configure-Components";
            public const string ConfigurationState = "Configuration-State";
            public const string ConfigurationProgress = "Configuration-Progress";
            public const string ComponentsState = "Components-State";
            public const string ComponentsStateChanged = "Components-State-Changed";
            public const string ConfiguringComponents = "Configuring-Components";
            public const string CurrentComponent = "Current-Component";
        }
    }
}
