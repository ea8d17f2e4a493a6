namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Detects datapoint references that points to randomly generated functions after initial OBVOBEX commissioning.
    /// Sample: Virtual light switch -> SceneSet -> SceneDataPoint (ref. to obvobex light switch channel)
    /// </summary>
    internal class DatapointReferenceFunctionChangeDetector : IDatapointReferenceFunctionChangeDetector
    {
        private readonly IRepository repository;
        private readonly IEntityLifetimeService entityLifetimeService;

        public DatapointReferenceFunctionChangeDetector(IRuntimeScope scope)
        {
            this.repository = scope.Resolve<IRepository>();
            this.entityLifetimeService = scope.Resolve<IEntityLifetimeService>();
        }

        /// <summary>
        /// Checks if are referenced function is replaced by obvobex
        /// </summary>
        /// <param name="obvobexChannel">Obvobex channel to check</param>
        /// <returns>True if are referenced function is replaced by obvobex</returns>
        public bool ReferencedFunctionReplacedByObvobex(IXmlEntry obvobexChannel)
        {
            // Both scene datapoint and plain datapoint references are checked.
            var references = this.GetAllDatapointReferences(obvobexChannel);

            foreach (var reference in references)
            {
                if (this.FunctionReplaced(reference))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when the referenced device datapoint exists in the repository cache and its
        /// channel's associated function is new in this commissioning run.
        /// </summary>
        private bool FunctionReplaced(XElement datapointReference)
        {
            var deviceDatapointId = datapointReference.Attribute("EntityId")?.Value;

            var datapoint = this.repository.GetCachedModelById<IDeviceDataPointModel>(deviceDatapointId);
            // An id that is missing or not in the cache counts as not replaced, so that reference
            // is kept.
            if (datapoint == null)
            {
                return false;
            }

            var channel = this.repository.GetParent<IChannelModel>(datapoint);
            // Only the first associated function is checked; a channel with no association passes
            // null to EntityIsNew.
            var function = this.repository.GetAssociatedEntities<IFunctionModel>(channel, QualifiedName.FunctionId)?.FirstOrDefault();

            return this.entityLifetimeService.EntityIsNew(function);
        }

        private IEnumerable<XElement> GetAllDatapointReferences(IXmlEntry channel)
        {
            return channel.GetNodes("SceneDataPoint").Concat(channel.GetNodes("DataPoint")).ToArray();
        }
    }
}
