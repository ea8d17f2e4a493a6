using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Helper.ObjectModelElementTypes
{
    /// <summary>
    /// Qualified names of the association collections the import cleans up. As in the service's data model, an
    /// association collection is named by the entities at its far end: the channel connectors of a topology segment
    /// (location) or of a zone sit in its "channelconnectors" collection.
    /// </summary>
    public static class USedAssociationTypes
    {
        public const QualifiedName TopologySegmentToChannelConnector = QualifiedName.ChannelConnectors;

        public const QualifiedName ZoneToChannelConnector = QualifiedName.ChannelConnectors;
    }
}
