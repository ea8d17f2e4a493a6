using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization
{
    /// <summary>
    /// The associations a function (channel view) is copied with, under the names the duplication names them; each
    /// is the QualifiedName of the collection that holds them.
    /// </summary>
    public static class Associations
    {
        /// <summary>The location a function is sorted in.</summary>
        public const QualifiedName InSortCollection = QualifiedName.LocationsAndChannelViewsAssociation;
        public const QualifiedName IsPublishedWith = QualifiedName.ProfilesAndChannelViewsAssociation;
        public const QualifiedName AppliedIn = QualifiedName.TradesAndChannelViewsAssociation;
        public const QualifiedName RepresentsDevice = QualifiedName.ChannelViewsToPhysicalDevices;
        public const QualifiedName RepresentsAdapter = QualifiedName.ChannelMapping2ChannelViewAssociation;
        public const QualifiedName RepresentsChannel = QualifiedName.ChannelViewsToChannels;

        /// <summary>The data points of a channel.</summary>
        public const QualifiedName Exposes = QualifiedName.DeviceDataPoints;
    }

    public static class QualifiedNamings
    {
        public const QualifiedName IsGroupAddressedWith = QualifiedName.GroupAddresses;

        /// <summary>The data point views, children of a function.</summary>
        public const QualifiedName IsChildOf = QualifiedName.DatapointViews;
    }

    public static class TypedElements
    {
        /// <summary>The project's functions (channel views).</summary>
        public const QualifiedName Function = QualifiedName.ChannelViews;
    }

    public static class CrossCutting
    {
        /// <summary>The trades: the trade collection under the project and the trades under it.</summary>
        public const QualifiedName ChannelRelated = QualifiedName.Trades;

        /// <summary>The trades a function is assigned to.</summary>
        public const QualifiedName ModuleConfigurations = QualifiedName.TradesAndChannelViewsAssociation;
    }

    /// <summary>
    /// The data point views of a function and what a data point view or a function is linked to.
    /// </summary>
    public static class ModelTypes
    {
        public const QualifiedName Datapointview = QualifiedName.DatapointViews;
        public const QualifiedName DatapointView = QualifiedName.DatapointViews;
        public const QualifiedName DatapointView2OverwrittenGroupObj = QualifiedName.KnxDataPointsAndDataPointViewsAssociation;
        public const QualifiedName DatapointView2Datapoint = QualifiedName.DeviceDataPointsAndDataPointViewsAssociation;
        public const QualifiedName DatapointView2SelsatiaPhysicalPort = QualifiedName.InternalDataPointsAndDataPointViewsAssociation;
        public const QualifiedName FunctionChannel = QualifiedName.ChannelViewsToChannels;
    }

    public static class ChildCategory
    {
        /// <summary>The child locations of a location.</summary>
        public const QualifiedName Locations = QualifiedName.Location;
    }
}
