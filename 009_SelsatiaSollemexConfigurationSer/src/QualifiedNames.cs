using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// The qualified names of the child and association collections that the repository reads, under the names
    /// their callers give them. Each is the name of the collection that holds the entities asked for, as the
    /// service's data model names it (RestDataModel.xml): a device's locations are "te2d", a
    /// group's users "users", a project's changes "changes".
    /// </summary>
    public static class QualifiedNames
    {
        public const QualifiedName AssociationProjectToSystemsettings = QualifiedName.ProjectSettings;
        public const QualifiedName AssociationSystemsettingsToDevice = QualifiedName.Devices;
        public const QualifiedName AssociationProjectToFAC = QualifiedName.FileContainers;
        public const QualifiedName FunctionTimerToChannelview = QualifiedName.ChannelViews;
        public const QualifiedName ChannelviewToFunctionTimer = QualifiedName.Timer;
        public const QualifiedName AssociationFunctionTimerToFunction = QualifiedName.ChannelViewsToFunctionTimerChannels;
        public const QualifiedName AssociationChannelToDatapoint = QualifiedName.DeviceDataPoints;
        public const QualifiedName ContainsChannel = QualifiedName.Channels;
        public const QualifiedName ContainsComponent = QualifiedName.Components;
        public const QualifiedName ContainsSubComponents = QualifiedName.GenericSubComponents;

        public static class Associations
        {
            /// <summary>The locations a device is placed in (the location-device association, te2d).</summary>
            public const QualifiedName IsLocatedIn = QualifiedName.TypedElementsAndDevicesAssociation;

            /// <summary>The change log entries of a project.</summary>
            public const QualifiedName HasChanges = QualifiedName.Changes;

            /// <summary>The components (and devices) placed in a location, read from either end.</summary>
            public const QualifiedName LocationToDevice = QualifiedName.ComponentsAndTypedElementAssociation;
            public const QualifiedName DeviceToLocation = QualifiedName.ComponentsAndTypedElementAssociation;
            public const QualifiedName LocationToSubDevice = QualifiedName.GenericSubComponentsAndTypedElementAssociation;

            /// <summary>The channel references that connect a channel.</summary>
            public const QualifiedName ConnectsChannel = QualifiedName.ChannelRefAndChannelAssociation;

            /// <summary>The channel views (functions) that use a component channel.</summary>
            public const QualifiedName ContainsChannel = QualifiedName.ChannelViewsToChannels;
            public const QualifiedName ChannelviewToChannel = QualifiedName.ChannelViewsToChannels;

            /// <summary>Associations named by the kinds of both ends.</summary>
            public static class GenericPurpose
            {
                public static class ProfileModel_FunctionModel_ChannelView
                {
                    public const QualifiedName Type = QualifiedName.ProfilesAndChannelViewsAssociation;
                }
            }
        }

        /// <summary>
        /// Collections named by the kind of entity they hold.
        /// </summary>
        public static class Registry
        {
            public static class UserManagement
            {
                public static class ProfileModel
                {
                    public const QualifiedName Type = QualifiedName.Profiles;
                }
            }

            public static class Gds
            {
                /// <summary>The channel an auto-wired function is associated with.</summary>
                public static class FunctionDataPointView
                {
                    public const QualifiedName Type = QualifiedName.ChannelViewsToChannels;
                }
            }
        }

        /// <summary>
        /// The functions (channel views) of a location.
        /// </summary>
        public static class SchemaFunctions
        {
            public const QualifiedName Has = QualifiedName.LocationsAndChannelViewsAssociation;
        }

        /// <summary>
        /// Users, user groups and their rights.
        /// </summary>
        public static class Ets
        {
            public const QualifiedName IdUserCollection = QualifiedName.Users;
            public const QualifiedName IdUserGroupCollection = QualifiedName.UserGroups;
            public const QualifiedName IdUserToUserGroupAssociation = QualifiedName.UserGroups;
            public const QualifiedName IdProfileCollection = QualifiedName.Profiles;
            public const QualifiedName IdUserToRightAssociation = QualifiedName.Rights;
            public const QualifiedName IdProfileToRightsAssociation = QualifiedName.Rights;
            public const QualifiedName IdRightsToProfileAssociation = QualifiedName.Profiles;
            public const QualifiedName IdUserToFunctionAssociation = QualifiedName.Functions;
            public const QualifiedName IdUserToLockedDevicesAssociation = QualifiedName.Devices;
        }
    }
}
