/*
 * Removes every scene datapoint and plain datapoint reference from a channel's XML when the
 * parent-function identifier reports that its function is deleted by the merge. It then reports
 * whether anything was removed. The entry is edited in place, and saving it is left to the caller.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.Scenes
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;

    internal class SceneChannelCleanupService : ISceneChannelCleanupService
    {
        private readonly IParentFunctionDeletedIdentifier parentFunctionDeletedIdentifier;

        public SceneChannelCleanupService(IParentFunctionDeletedIdentifier parentFunctionDeletedIdentifier)
        {
            this.parentFunctionDeletedIdentifier = parentFunctionDeletedIdentifier;
        }

        public bool Clean(IXmlEntry channel)
        {
            bool anyDatapointsRemoved = false;
            // ToArray snapshots both reference lists before any element is removed inside the
            // loop.
            foreach (var datapointElement in GetAllDatapointReferences(channel).ToArray())
            {
                if (this.parentFunctionDeletedIdentifier.ParentFunctionDeleted(datapointElement))
                {
                    datapointElement.Remove();
                    anyDatapointsRemoved = true;
                }
            }
            return anyDatapointsRemoved;
        }

        private static IEnumerable<XElement> GetAllDatapointReferences(IXmlEntry channel)
        {
            // SceneDataPoint elements come first, then DataPoint elements; both kinds go through
            // the same parent-function check.
            return GetSceneDataPoints(channel)
                .Concat(GetInputAndOutputDataPoints(channel));
        }

        private static IEnumerable<XElement> GetInputAndOutputDataPoints(IXmlEntry channel)
        {
            return channel.GetNodes(XmlConstants.DataPoint);
        }

        private static IEnumerable<XElement> GetSceneDataPoints(IXmlEntry channel)
        {
            return channel.GetNodes(XmlConstants.SceneDataPoint);
        }
    }
}
