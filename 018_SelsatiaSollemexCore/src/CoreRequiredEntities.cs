/*
 * Seeds a project with the entities core needs: a system settings part, built-in users and groups,
 * the building and zone collection roots, and a default customer address. Each one goes through
 * IModelCreator.GetOrCreate with a predicate that recognizes an existing record and an initializer
 * that fills a new one. Entities that later steps or modules must find are stored in
 * createdEntities, keyed by an enum value such as a BuiltInUserTypes, UserRole or
 * TypedElementTypeEnum.Zone member. After the core entities exist, that dictionary is passed to
 * every IModuleRequiredEntities. Groups have to be recorded before the users that are associated
 * with them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core
{
    public class CoreRequiredEntities : IRequiredEntitiesManager
    {
        private readonly IModelCreator modelCreator;
        private readonly IEnumerable<IModuleRequiredEntities> moduleRequiredEntities;
        /// <summary>
        /// Keys are boxed enum values, so a lookup needs the same enum type and value.
        /// Dictionary.Add throws ArgumentException on a duplicate key, so each key may be added
        /// only once per run.
        /// </summary>
        private IDictionary<object, IEntityModel> createdEntities;

        public CoreRequiredEntities(IModelCreator modelCreator, IEnumerable<IModuleRequiredEntities> moduleRequiredEntities)
        {
            this.modelCreator = modelCreator;
            this.moduleRequiredEntities = moduleRequiredEntities;
        }

        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, bool alwaysCreate = false)
        {
            // A new dictionary on each call keeps the Adds below from throwing when a project is
            // processed a second time.
            createdEntities = new Dictionary<object, IEntityModel>();

            // Do not re-order functions below. Do not insert/append new function calls in between. This might affect key-identification later.
            CreateDefaultProjectPart(repository, projectId, alwaysCreate);

            // Must run before the module step, which receives the users and groups recorded here.
            AddDefaultUsersAndGroups(repository, projectId, alwaysCreate);

            // The building root is not stored in createdEntities, so of the two collection roots
            // the modules receive only the zone root.
            GetOrCreateBuildingCollectionEntryPoint(repository, projectId, alwaysCreate);
            createdEntities.Add(GetOrCreateZoneCollectionEntryPoint(repository, projectId, alwaysCreate));

            //Add default contact
            AddDefaultContacts(repository, projectId, alwaysCreate);

            // Module related
            moduleRequiredEntities.Foreach(m => m.EnsureRequiredEntitiesExist(repository, projectId, createdEntities, alwaysCreate));
        }

        /// <summary>
        /// Core keeps its own record of the entities it creates and hands it to the modules, so the shared buffer is
        /// not needed here.
        /// </summary>
        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IRequiredEntitiesCreationBuffer buffer, bool alwaysCreate = false)
        {
            EnsureRequiredEntitiesExist(repository, projectId, alwaysCreate);
        }

        private void CreateDefaultProjectPart(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            // QualifedNameMapping: 1 --> KnxSystemSettings
            modelCreator.GetOrCreate<IKnxSystemSettingsModel>(repository, projectId, (QualifiedName)1, alwaysCreate);
        }

        /// <summary>
        /// Created with the address mapping and recognized by the fixed EntityName "Customer". The
        /// initializer sets that same name, so the record it creates matches the predicate on later
        /// runs.
        /// </summary>
        private void AddDefaultContacts(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            //QualifedNameMapping: 17 --> Address
            modelCreator.GetOrCreate<IAddressModel>(repository, projectId, (QualifiedName)17, alwaysCreate, addressModel => addressModel.EntityName.Equals("Customer"), addressModel =>
            {
                addressModel.EntityName = "Customer";
                addressModel.Title = "Mr";
                addressModel.Country = "Germany";
            });
        }

        private void AddDefaultUsersAndGroups(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            // Built in users/groups
            createdEntities.Add(GetOrCreateBuiltInUser(repository, projectId, BuiltInUserTypes.Everyone, "Everyone", 0, alwaysCreate));
            // Everyone and System both get userId 0 and the default smartIndex 0; the predicate
            // tells them apart by Type, not by id.
            createdEntities.Add(GetOrCreateBuiltInUser(repository, projectId, BuiltInUserTypes.System, "System", 0, alwaysCreate));

            // Each group is keyed by its UserRole, and GetOrCreateGroup recognizes an existing one
            // by the same Role.
            createdEntities.Add(GetOrCreateGroup(repository, projectId, UserRole.Administrator, Resources.Resources.Administrators, alwaysCreate));
            createdEntities.Add(GetOrCreateGroup(repository, projectId, UserRole.Installer, Resources.Resources.Installers, alwaysCreate));
            // We use user role as standard role as long as we only use 3 roles
            createdEntities.Add(GetOrCreateGroup(repository, projectId, UserRole.User, Resources.Resources.UsersRoleAsStandardRole, alwaysCreate));

            // These lookups read groups added just above, so the group calls must stay first.
            // Admin gets userId 1, smartIndex 2 and no access code; Installer gets userId 2,
            // smartIndex 1 and the code "1234".
            createdEntities.Add(GetOrCreateBuiltInUserWithAssociation(createdEntities[UserRole.Administrator], repository, projectId, BuiltInUserTypes.Admin, Resources.Resources.Administrator, 1, alwaysCreate, 2));
            createdEntities.Add(GetOrCreateBuiltInUserWithAssociation(createdEntities[UserRole.Installer], repository, projectId, BuiltInUserTypes.Installer, Resources.Resources.Installer, 2, alwaysCreate, 1, "1234"));
        }

        private KeyValuePair<object, IEntityModel> GetOrCreateBuiltInUser(IRepository repository, IIdObject projectId, BuiltInUserTypes userType, string name, int userId, bool alwaysCreate, int smartIndex = 0, string personalAccessCode = null)
        {
            // If the mapping returns null or an empty string, the enum member name is used as the
            // logical name.
            string logicalName = LogicalNameDefaultMapping.GetLogicalName(Universal.Types.EntityType.UserGroup, userType.ToString());
            if (logicalName == null || logicalName.IsEmpty())
            {
                logicalName = userType.ToString();
            }

            // QualifedNameMapping: 14 --> IUserModel
            return new KeyValuePair<object, IEntityModel>(userType,
                        modelCreator.GetOrCreate<IUserModel>(repository, projectId, (QualifiedName)14, alwaysCreate, userModel => userModel.Type.Equals(userType),
                        userModel =>
                    {
                        // Built-in users are marked as neither editable nor deletable. Type is set
                        // to the value the predicate tests, so the created user is found again on
                        // a later run.
                        userModel.IsEditable = false;
                        userModel.IsDeletable = false;
                        userModel.Type = userType;
                        userModel.EntityName = name;
                        userModel.LogicalName = logicalName;
                        userModel.UserId = userId;
                        // smartIndex is written as a plain decimal string; for example, 2 becomes
                        // "2".
                        userModel.SmartIndex = string.Format("{0}", smartIndex);
                        SetPersonalAccessCode(userModel, personalAccessCode);
                    }
                        )
                    );
        }

        private void SetPersonalAccessCode(IUserModel userModel, string personalAccessCode)
        {
            int piId;
            // The code is stored only if it is non-empty and parses as an integer under the
            // invariant culture. The parsed value is discarded and the original string is kept, so
            // "0012" stays "0012". NumberStyles.Integer accepts surrounding whitespace and a sign,
            // so " -5" is stored as given, while "12a4" leaves AlarmPinCode unset.
            if (!string.IsNullOrEmpty(personalAccessCode) && int.TryParse(personalAccessCode, NumberStyles.Integer, CultureInfo.InvariantCulture, out piId))
            {
                userModel.AlarmPinCode = personalAccessCode;
            }
        }

        private KeyValuePair<object, IEntityModel> GetOrCreateBuiltInUserWithAssociation(IEntityModel associatedGroup, IRepository repository,
            IIdObject projectId, BuiltInUserTypes userType, string name, int userId, bool alwaysCreate, int smartIndex = 0, string personalAccessCode = null)
        {
            // The user is created or found first, then linked to the group entity. The user pair
            // is returned so the caller records the user under its BuiltInUserTypes key.
            KeyValuePair<object, IEntityModel> kvpUserEntityModel = GetOrCreateBuiltInUser(repository, projectId, userType, name, userId, alwaysCreate, smartIndex, personalAccessCode);

            // QualifedNameMapping: 13 --> User_Assigned_To_Group
            modelCreator.GetOrCreateAssociation(kvpUserEntityModel.Value, associatedGroup, (QualifiedName)13, repository, alwaysCreate);

            return kvpUserEntityModel;
        }

        private KeyValuePair<object, IEntityModel> GetOrCreateGroup(IRepository repository, IIdObject projectId, UserRole role, string name, bool alwaysCreate)
        {
            // Same fallback as for users: the role name is used when the mapping gives null or an
            // empty string.
            string logicalName = LogicalNameDefaultMapping.GetLogicalName(Universal.Types.EntityType.UserType, role.ToString());
            if (logicalName == null || logicalName.IsEmpty())
            {
                logicalName = role.ToString();
            }

            // QualifedNameMapping: 12 --> IUserGroupModel
            return new KeyValuePair<object, IEntityModel>(role,
                            modelCreator.GetOrCreate<IUserGroupModel>(repository, projectId, (QualifiedName)12, alwaysCreate, userGroupModel => userGroupModel.Role.Equals(role),
                            userGroupModel =>
                        {
                            // Role is set to the value the predicate matches on, which makes a
                            // created group recognizable on later runs.
                            userGroupModel.Role = role;
                            userGroupModel.EntityName = name;
                            userGroupModel.LogicalName = logicalName;
                        })
                    );
        }

        private void GetOrCreateBuildingCollectionEntryPoint(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            // In the project's location collection, where BuildingFactory and LocationService find the entry point.
            modelCreator.GetOrCreate<ILocationModel>(repository, projectId, QualifiedName.Location, alwaysCreate, locationModel =>
                    locationModel.Type.Equals(TypedElementTypeEnum.Location) && locationModel.SubType.Equals(TypedElementSubTypeEnum.Collection),
                    locationModel =>
                    {
                        locationModel.EntityName = Resources.Resources.LocationCollectionDefaultEntityName;
                        locationModel.LogicalName = "LocationCollection";
                        // Type and SubType are set to exactly the pair the predicate checks,
                        // Location and Collection, so one root is recognized across runs.
                        locationModel.Type = TypedElementTypeEnum.Location;
                        locationModel.SubType = TypedElementSubTypeEnum.Collection;
                        locationModel.UiType = UiTypeEnum.Collection;
                        locationModel.IconId = "63";                                  // Equals to ViewConstParameters.NativeElementIconIdBuildingCollection
                        locationModel.SmartIndex = "1";                               // For backward compatibility to old gds-format
                    });
        }

        private KeyValuePair<object, IEntityModel> GetOrCreateZoneCollectionEntryPoint(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            // In the project's zone collection (node), where ZoneService finds the root zone.
            return new KeyValuePair<object, IEntityModel>(TypedElementTypeEnum.Zone, modelCreator.GetOrCreate<IZoneModel>(repository, projectId, QualifiedName.Node, alwaysCreate, zoneModel => zoneModel.Type.Equals(TypedElementTypeEnum.Zone)
                                && zoneModel.SubType.Equals(TypedElementSubTypeEnum.Collection),
                    zoneModel =>
                    {
                        // The zone root is built like the building root but under the node
                        // qualified name and the Zone type. It is returned keyed by
                        // TypedElementTypeEnum.Zone for createdEntities.
                        zoneModel.EntityName = Resources.Resources.ZoneCollectionDefaultEntityName;
                        zoneModel.LogicalName = "ZoneCollection";
                        zoneModel.Type = TypedElementTypeEnum.Zone;
                        zoneModel.SubType = TypedElementSubTypeEnum.Collection;
                        zoneModel.UiType = UiTypeEnum.Collection;
                        zoneModel.IconId = "284";                               // Equals to ViewConstParameters.NativeElementIconIdZoneCollection
                        zoneModel.SmartIndex = "1";                             // For backward compatibility to old gds-format
                    })
                );
        }
    }
}
