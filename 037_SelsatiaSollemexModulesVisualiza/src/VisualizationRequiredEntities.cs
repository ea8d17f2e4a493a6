/*
 * Seeds a project's repository with what the visualization feature needs. It creates a settings
 * entry, two shared rights bound to roles, a profile collection holding one profile and one
 * full-access right per built-in user type, and a trade collection with one child per trade the
 * converter lists. Every entity goes through modelCreator.GetOrCreate with a match predicate and
 * an initializer, and the same alwaysCreate flag is passed to each call. createdEntities must
 * already hold the role and built-in user entries, because the indexer throws when a key is
 * absent.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization
{
    public class VisualizationRequiredEntities : IModuleRequiredEntities
    {
        #region Constants

        /// <summary>
        /// Serves as both entity name and logical name of the right granting read, write and
        /// configure, and the logical name is the lookup key.
        /// </summary>
        public const string VisuFullAccessRightName = "VisuFullAccess";
        /// <summary>
        /// Names the right granting read and write without configure, matched on reruns by this
        /// logical name.
        /// </summary>
        public const string VisuReadWriteAccessRightName = "VisuReadWriteAccess";

        #endregion Constants

        #region Fields

        private readonly IModelCreator modelCreator;
        /// <summary>
        /// Maps a trade subtype to the icon id stored on its trade entity.
        /// </summary>
        private readonly IRoomToIconIdConverter iconIdConverter;
        /// <summary>
        /// Supplies both the list of trades to seed and each trade's smart index.
        /// </summary>
        private readonly ITradeToSmartIndexConverter tradeSmartIndexConverter;
        private readonly IRightsService rightsService;

        #endregion Fields

        #region Constructors

        public VisualizationRequiredEntities(IModelCreator modelCreator,
            IRoomToIconIdConverter iconIdConverter,
            IRightsService rightService,
            ITradeToSmartIndexConverter tradeSmartIndexConverter)
        {
            this.rightsService = rightService;
            this.modelCreator = modelCreator;
            this.iconIdConverter = iconIdConverter;
            this.tradeSmartIndexConverter = tradeSmartIndexConverter;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Order matters: the profile collection must exist before the profiles, since its Id
        /// becomes their parent, and every association needs both of its entities fetched first.
        /// createdEntities is read with UserRole keys for roles and BuiltInUserTypes keys for
        /// users.
        /// </summary>
        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate = false)
        {
            // Matched by entity name; when created, the settings entry starts inactive.
            modelCreator.GetOrCreate<IApplicationSettingsModel>(repository, projectId, QualifiedName.ProjectSettings, alwaysCreate,
                s => s.EntityName.Equals("VisualizationSettings"), s =>
                {
                    s.EntityName = "VisualizationSettings";
                    s.IsActive = false;
                });

            // Rights are matched by LogicalName, so changing a right's EntityName does not lead to
            // a second copy on a rerun.
            var readWriteRight = modelCreator.GetOrCreate<IRightModel>(repository, projectId, QualifiedName.Rights, alwaysCreate, r => r.LogicalName.Equals(VisuReadWriteAccessRightName),
                r =>
                {
                    r.EntityName = VisuReadWriteAccessRightName;
                    r.LogicalName = VisuReadWriteAccessRightName;
                    r.Read = r.Write = true;
                }
            );

            var fullAccessRight = modelCreator.GetOrCreate<IRightModel>(repository, projectId, QualifiedName.Rights, alwaysCreate, r => r.LogicalName.Equals(VisuFullAccessRightName),
                r =>
                {
                    r.EntityName = VisuFullAccessRightName;
                    r.LogicalName = VisuFullAccessRightName;
                    r.Read = r.Write = r.Configure = true;
                }
            );

            // Administrator and Installer get full access, while the plain User role gets only
            // read and write.
            modelCreator.GetOrCreateAssociation(createdEntities[UserRole.Administrator], fullAccessRight, QualifiedName.Rights, repository, alwaysCreate);
            modelCreator.GetOrCreateAssociation(createdEntities[UserRole.Installer], fullAccessRight, QualifiedName.Rights, repository, alwaysCreate);
            modelCreator.GetOrCreateAssociation(createdEntities[UserRole.User], readWriteRight, QualifiedName.Rights, repository, alwaysCreate);

            // The collection returned here parents every profile created below.
            var profileCollection = GetOrCreateProfileCollection(repository, projectId, alwaysCreate);

            GetOrCreateProfilesWithRights(BuiltInUserTypes.Admin, repository, projectId, profileCollection, createdEntities, alwaysCreate);
            // No profile for the resident here: the core creates no built-in resident user (createdEntities
            // holds none, and the lookup would throw); a regular user gets his profile when he is created
            // (UserService.CreateUserProfile).
            GetOrCreateProfilesWithRights(BuiltInUserTypes.Installer, repository, projectId, profileCollection, createdEntities, alwaysCreate);
            GetOrCreateProfilesWithRights(BuiltInUserTypes.Everyone, repository, projectId, profileCollection, createdEntities, alwaysCreate);

            EnsureTrades(repository, projectId, alwaysCreate);
        }

        /// <summary>
        /// The predicate checks only Type and SubType, so an existing profile collection is reused
        /// whatever its name.
        /// </summary>
        private IProfileModel GetOrCreateProfileCollection(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            return modelCreator.GetOrCreate<IProfileModel>(repository, projectId, QualifiedName.Profiles, alwaysCreate, p => p.SubType == TypedElementSubTypeEnum.Collection && p.Type == TypedElementTypeEnum.Profile,
                p =>
                {
                    p.EntityName = Resources.Resources.ProfileCollectionDefaultEntityName;
                    p.LogicalName = "ProfileCollection";
                    p.SubType = TypedElementSubTypeEnum.Collection;
                    p.Type = TypedElementTypeEnum.Profile;
                    p.UiType = UiTypeEnum.Profile;
                    p.SmartIndex = "1";
                    p.IconId = "107";
                });
        }

        private void EnsureTrades(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            // The collection hangs under the project, and each trade below hangs under the
            // collection's Id instead.
            var tradeCollectionModel = modelCreator.GetOrCreate<ITradeModel>(repository, projectId, QualifiedName.Trades, alwaysCreate, z => z.Type.Equals(TypedElementTypeEnum.Trade) && z.SubType.Equals(TypedElementSubTypeEnum.TradeCollection), z =>
            {
                z.UiType = UiTypeEnum.NoSubType;
                z.EntityName = Resources.Resources.TradeCollectionDefaultEntityName;
                z.LogicalName = "TradeCollection";
                z.Type = TypedElementTypeEnum.Trade;
                z.IconId = "295";
                z.SubType = TypedElementSubTypeEnum.TradeCollection;
                z.SmartIndex = "1";
            });
            // Each trade is matched by Trade type plus its own SubType, so a rerun adds only the
            // trades missing from the converter's list.
            tradeSmartIndexConverter.Trades.ForEach(
                trade => modelCreator.GetOrCreate<ITradeModel>(repository, tradeCollectionModel.Id, QualifiedName.Trades, alwaysCreate,
                    s => s.Type.Equals(TypedElementTypeEnum.Trade) && s.SubType.Equals(trade),
                    s =>
                    {
                        s.UiType = UiTypeEnum.NoSubType;
                        // The display name is a resource looked up by the enum name; a subtype
                        // with no resource entry gets the enum name itself.
                        s.EntityName = Resources.Resources.ResourceManager.GetString(trade.ToString()) ?? trade.ToString();
                        // The mapping is queried with EntityType.Room, and the enum name is the
                        // fallback when it returns null.
                        s.LogicalName = LogicalNameDefaultMapping.GetLogicalName(EntityType.Room, trade.ToString()) ?? System.Enum.GetName(typeof(TypedElementSubTypeEnum), trade);
                        s.Type = TypedElementTypeEnum.Trade;
                        s.IconId = iconIdConverter.ConvertToString(trade);
                        s.SubType = trade;
                        // SubType is assigned on the line before, so the smart index is computed
                        // from the trade being created.
                        s.SmartIndex = tradeSmartIndexConverter.ConvertToString(s.SubType);
                    }));
        }

        /// <summary>
        /// For one built-in user type, fetches or creates a profile under the collection and a
        /// dedicated full-access right, then binds that right to both the user entity and the
        /// profile.
        /// </summary>
        private void GetOrCreateProfilesWithRights(BuiltInUserTypes userType, IRepository repository, IIdObject projectId, IServiceObject parent, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate)
        {
            // Falls back to the enum name when no mapping exists for this user type.
            var profileLogicalName = LogicalNameDefaultMapping.GetLogicalName(EntityType.VisuProfile, userType.ToString()) ?? System.Enum.GetName(typeof(BuiltInUserTypes), userType);
            // The right's entity name derives from the user's display name, but its logical name
            // derives from the profile's logical name, and only the logical name is used for
            // matching.
            var rightEntityName = rightsService.CreateRightName(createdEntities[userType].EntityName);
            var rightLogicalName = rightsService.CreateRightName(profileLogicalName);
            // Profiles are matched by logical name alone, inside the collection passed as parent.
            var profile = modelCreator.GetOrCreate<IProfileModel>(repository, parent.Id, QualifiedName.Profiles, alwaysCreate, r => r.LogicalName.Equals(profileLogicalName),
                r =>
                {
                    r.EntityName = createdEntities[userType].EntityName;
                    r.LogicalName = profileLogicalName;
                    r.Type = TypedElementTypeEnum.Profile;
                    r.SubType = TypedElementSubTypeEnum.UserProfile;
                    r.UiType = UiTypeEnum.Profile;
                }
            );

            // Despite the variable name matching the shared right above, this is a separate right
            // that exists once per user type.
            var fullAccessRight = modelCreator.GetOrCreate<IRightModel>(repository, projectId, QualifiedName.Rights, alwaysCreate, r => r.LogicalName.Equals(rightLogicalName),
                r =>
                {
                    r.EntityName = rightEntityName;
                    r.LogicalName = rightLogicalName;
                    r.Read = r.Write = r.Configure = true;
                }
            );

            // The same right is linked to the user and to the profile, so both carry identical
            // permissions.
            modelCreator.GetOrCreateAssociation(createdEntities[userType], fullAccessRight, QualifiedName.Rights, repository, alwaysCreate);
            modelCreator.GetOrCreateAssociation(profile, fullAccessRight, QualifiedName.Rights, repository, alwaysCreate);
        }

        #endregion Public Methods
    }
}
