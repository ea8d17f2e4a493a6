/*
 * Manages the user entities of a project through short-lived repositories from the factory.
 * Creating a user gives it a unique display name, login name, user id and smart index, plus its
 * own full-access right with a matching profile, a user group chosen by role, zones and functions.
 * Deleting a user also removes every right that no other user holds, along with that right's
 * profile. Most public update methods open a repository, change the model, call repository.Update
 * and then SaveChanges with a change-log key and localized names. Methods that take an IRepository
 * argument only stage changes, so the caller must save them, which lets several of them share one
 * save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Core.User.Service
{
    public class UserService : IUserService
    {
        #region Private Fields

        /// <summary>
        /// Static logger shared by every instance; it records a missing user group during creation
        /// and each bulk association deletion.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UserService));
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IPropertyValidator namePropertyValidator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IZoneService zoneService;
        private readonly IRightsService rightsService;
        /// <summary>
        /// Factory taking a string argument; every call in this class passes null and only uses
        /// HashPassword on the result.
        /// </summary>
        private readonly Func<string, ICryptographyHelper> cryptographyHelperCreator;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// Because this is a Lazy, the function service is not resolved until .Value is first read
        /// in ChangeUserRole, ChangeFunctionAssociation or CreateAssociationsToFunctions.
        /// </summary>
        private readonly Lazy<IFunctionService> functionService;
        private readonly IModelCreator modelCreator;

        #endregion

        #region Constructors

        public UserService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider,
            IPropertyValidator namePropertyValidator, IZoneService zoneService, IRightsService rightsService,
            Func<string, ICryptographyHelper> cryptographyHelperCreator,
            IDevicesCollectionProvider devicesCollectionProvider, Lazy<IFunctionService> functionService, 
            IModelCreator modelCreator)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.namePropertyValidator = namePropertyValidator;
            this.zoneService = zoneService;
            this.rightsService = rightsService;
            this.cryptographyHelperCreator = cryptographyHelperCreator;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.functionService = functionService;
            this.modelCreator = modelCreator;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each read opens a new repository and queries the child collection of the project that is
        /// open at that moment, so callers that need it several times should keep it in a local
        /// variable.
        /// </summary>
        public IObservableCollection<IUserGroupModel> UserGroups
        {
            get { return this.GetCollection<IUserGroupModel>(QualifiedNames.Ets.IdUserGroupCollection); }
        }

        public IObservableCollection<IUserModel> Users
        {
            get { return this.GetCollection<IUserModel>(QualifiedNames.Ets.IdUserCollection); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Administrator and ZoneManager return only groups with exactly that role; any other
        /// value, including the default None and User, returns groups whose role is User or None.
        /// For example, ZoneManager gives only ZoneManager groups, while User gives User and None
        /// groups. A null or empty group collection gives an empty sequence, and ToArray takes a
        /// snapshot so the deferred Where runs over fixed data.
        /// </summary>
        public IEnumerable<IUserGroupModel> GetAllGroupsAssignableByUser(UserRole role = UserRole.None)
        {
            IUserGroupModel[] userGroupModels = this.UserGroups?.ToArray();
            if (userGroupModels != null && userGroupModels.Any())
            {
                if (role == UserRole.Administrator || role == UserRole.ZoneManager)
                {
                    return userGroupModels.Where(usr => usr.Role == role);
                }

                return userGroupModels.Where(usr => usr.Role.Equals(UserRole.User) || usr.Role.Equals(UserRole.None));
            }

            return Enumerable.Empty<IUserGroupModel>();
        }

        /// <summary>
        /// Creates a None-role user with the default name in the current project and passes along
        /// the first zone whose UiType is Group. It saves, then reloads the user by id so the
        /// caller gets the instance as read back from the repository.
        /// </summary>
        public IUserModel CreateAndSaveUser()
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                IZoneModel zone = this.zoneService.GetAllZones<IZoneModel>()?.FirstOrDefault(z => z.UiType == UiTypeEnum.Group);
                IUserModel model = this.CreateUser(repository, UserRole.None, Resources.Resources.UserDefaultName, null, zone);
                repository.SaveChanges("ChangeLogCreateUser", new LocalizationElement(model.EntityName));
                return repository.GetById<IUserModel>(model.Id);
            }
        }

        /// <summary>
        /// Builds a user in the given project and wires up its right, group, zones and functions
        /// inside the caller's repository without saving. The name is made unique against existing
        /// names, the user id is the first free number, and the smart index follows the highest
        /// existing one.
        /// </summary>
        public IUserModel CreateUser(IRepository repository, IProjectModel projectModel, UserRole role, string defaultUserName, string defaultLoginName = null, params IZoneModel[] zones)
        {
            // The snapshot is taken before the new user exists, so the four initializers below
            // check uniqueness and compute the next index only against users already present.
            IUserModel[] users = this.GetCollection<IUserModel>(repository, projectModel, QualifiedNames.Ets.IdUserCollection).ToArray();
            IUserModel userModel = modelCreator.Create<IUserModel>(repository, projectModel.Id, QualifiedNames.Ets.IdUserCollection,
                user => user.EntityName = this.namePropertyValidator.CreateValidValue(new HashSet<String>(users.Select(model => model.EntityName)), defaultUserName),
                user => user.UserId = this.GetFirstFreeUserId(users),
                user => user.LogicalName = this.CreateLogicalName(users, role, defaultLoginName),
                user => user.SmartIndex = SmartIndex.CreateNewIndex(SmartIndex.CalculateHighestSmartIndex(users.Select(usr => usr.SmartIndex).ToArray()), null));

            // every User needs a userGroup
            IRightModel rightModels = this.CreateFullAccessUserRight(projectModel, userModel, repository);
            // The full-access right is created using the user's LogicalName, so the LogicalName
            // initializer above has to run before this line.
            repository.CreateAssociation(userModel, rightModels, QualifiedNames.Ets.IdUserToRightAssociation);

            // If no group has the requested role, the user is left without a group; only an error
            // is logged and creation carries on with zones and functions.
            IUserGroupModel userGroupModel = this.UserGroupModel(repository, projectModel, role);
            if (userGroupModel != null)
            {
                this.CreateAssociation(repository, userModel, userGroupModel);
            }
            else
            {
                Log.Error("No user group with role " + role + " found.");
            }

            // add zones
            zones.ForEach(zone => { this.zoneService.CreateAssociation(repository, userModel, zone); });

            // add functions
            this.CreateAssociationsToFunctions(repository, projectModel, role, userModel);

            // The returned model is unsaved; it only persists once the caller calls SaveChanges on
            // the same repository.
            return userModel;
        }

        /// <summary>
        /// Same as the overload above, but uses the project returned by the current project
        /// provider.
        /// </summary>
        public IUserModel CreateUser(IRepository repository, UserRole role, string defaultUserName, string loginName = null, params IZoneModel[] zones)
        {
            return CreateUser(repository, this.currentProjectProvider.GetCurrentOpenedProject(), role, defaultUserName, loginName, zones);
        }

        /// <summary>
        /// Links the user to the zone and saves at once, logging the zone name and user name.
        /// </summary>
        public void CreateAndSaveUserZoneAssociation(IUserModel userModel, IZoneModel zoneModel)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                this.zoneService.CreateAssociation(repository, userModel, zoneModel);
                repository.SaveChanges("ChangeLogAddedUserAccessForSecurityArea", true, new LocalizationElement(zoneModel.EntityName), new LocalizationElement(userModel.EntityName));
            }
        }

        /// <summary>
        /// Removes the user-zone link and saves at once, with the same argument order for the
        /// change log as the create variant.
        /// </summary>
        public void DeleteAndSaveUserZoneAssociation(IUserModel userModel, IZoneModel zoneModel)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                this.zoneService.DeleteAssociation(repository, userModel, zoneModel);
                repository.SaveChanges("ChangeLogRemovedUserAccessForSecurityArea", true, new LocalizationElement(zoneModel.EntityName), new LocalizationElement(userModel.EntityName));
            }
        }

        /// <summary>
        /// Removes every association with the given name from the entity in the caller's
        /// repository; nothing is saved here.
        /// </summary>
        public void DeleteAssociations(IServiceObject entity, QualifiedName associationName, IRepository repository)
        {
            repository.DeleteAssociations(entity, associationName);

            Log.Info($"Deleted all associations '{associationName}' from {entity}");
        }

        /// <summary>
        /// Stages deletion of the user and then of any rights and profiles that belonged only to
        /// this user; the caller must save.
        /// </summary>
        public void UserDelete(IUserModel user, IRepository repository)
        {
            repository.Delete(user);
            DeleteFullAccessRightOfUser(user, repository);
        }

        #endregion

        #region List queries

        /// <summary>
        /// The returned collection comes from a repository that is disposed when this method
        /// returns.
        /// </summary>
        public IObservableCollection<IUserGroupModel> GetAssociatedGroups(IUserModel user)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IUserGroupModel>((IServiceObject) user, QualifiedNames.Ets.IdUserToUserGroupAssociation);
            }
        }

        public IObservableCollection<IFunctionModel> GetAssociatedFunctions(IUserModel user)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IFunctionModel>(user, QualifiedNames.Ets.IdUserToFunctionAssociation);
            }
        }

        /// <summary>
        /// Resolves the profile through the first of the user's rights that has at least one linked
        /// profile.
        /// </summary>
        public IProfileModel GetAssociatedProfile(IUserModel user)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                return GetAssociatedProfile(GetAssociatedProfileRight(user, repository), repository);
            }
        }

        /// <summary>
        /// Returns the users associated with the first group whose role matches, looked up under
        /// the user-collection association name. If no group matches, it returns an empty list.
        /// </summary>
        public IEnumerable<IUserModel> GetByGroup(UserRole userRole)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                IUserGroupModel userGroup = this.UserGroups.FirstOrDefault(ugm => ugm.Role.Equals(userRole));
                if (userGroup != null)
                {
                    return repository.GetAssociatedEntities<IUserModel>(userGroup, QualifiedNames.Ets.IdUserCollection);
                }
            }

            return new List<IUserModel>();
        }

        /// <summary>
        /// Filters lazily, so the predicate runs only when the result is enumerated, and Users is
        /// read again each time it is.
        /// </summary>
        public IEnumerable<IUserModel> GetUserBy(Predicate<IUserModel> func)
        {
            return this.Users.Where(user => func(user));
        }

        /// <summary>
        /// Matches by Id, so a different instance of the same user still counts as associated.
        /// </summary>
        public bool IsAssociated(IUserModel userModel, IUserGroupModel userGroupModel)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IUserModel>(userGroupModel, QualifiedNames.Ets.IdUserCollection)
                    .Any(p => p.Id.Equals(userModel.Id));
            }
        }

        /// <summary>
        /// True if the user belongs to any group with that role; each candidate group opens its own
        /// repository to check.
        /// </summary>
        public bool IsAssociated(IUserModel userModel, UserRole role)
        {
            return this.UserGroups.Where(ugm => ugm.Role.Equals(role)).Any(ug => this.IsAssociated(userModel, ug));
        }

        /// <summary>
        /// Compares zones by SubType and UiType, not by identity. Any associated zone with the same
        /// two values counts as a match, even if it is a different zone.
        /// </summary>
        public bool IsAssociated(IUserModel userModel, IZoneModel zoneModel)
        {
            return this.zoneService.GetAssociatedZones(userModel).Any(zm => zm.SubType == zoneModel.SubType && zm.UiType == zoneModel.UiType);
        }

        #endregion

        #region Update User

        /// <summary>
        /// Saves whatever changes have already been made to the user instance.
        /// </summary>
        public void Update(IUserModel user)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                repository.Update(user);
                repository.SaveChanges("ChangeLogUpdateUser", new LocalizationElement(user.EntityName));
            }
        }

        /// <summary>
        /// Moves the user to one group and adjusts zones, alarm PIN, time-restricted access and
        /// functions to fit the new role, then saves everything in one step.
        /// </summary>
        public void ChangeUserRole(IUserModel userModel, IUserGroupModel userGroupModel)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                // All existing group links are removed before the new one is created, so
                // afterwards the user is in exactly the given group.
                DeleteAssociationsToGroups(repository, userModel);
                CreateAssociation(repository, userModel, userGroupModel);

                // User and ZoneManager roles get every EntireSystem zone that IsAssociated does
                // not already match by SubType and UiType.
                if (userGroupModel.Role == UserRole.User || userGroupModel.Role == UserRole.ZoneManager)
                {
                    // add all zones of the entire system
                    zoneService.GetAllZones<IZoneModel>()
                        .Where(zone => zone.SubType == TypedElementSubTypeEnum.EntireSystem)
                        .Where(s => !IsAssociated(userModel, s))
                        .ForEach(s => zoneService.CreateAssociation(repository, userModel, s));
                }

                // clear alarm pin code if not zone manager or pin code less than 65
                if (!userGroupModel.Role.Equals(UserRole.ZoneManager) || !string.IsNullOrEmpty(userModel.AlarmPinCode) && int.Parse(userModel.AlarmPinCode) < 65)
                {
                    // Since && binds tighter than ||, the PIN is cleared for any role other than
                    // ZoneManager, and for a ZoneManager whose non-empty PIN parses below 65. For
                    // example, a ZoneManager with "64" loses it and one with "123" keeps it. For a
                    // ZoneManager, a non-numeric PIN makes int.Parse throw a FormatException
                    // before anything is saved.
                    userModel.AlarmPinCode = String.Empty;
                }

                // remove time restricted access
                if (!userGroupModel.Role.Equals(UserRole.None) && userModel.TimeRestrictedAccessActive)
                {
                    // Time-restricted access is kept only when the new role is None.
                    userModel.TimeRestrictedAccessActive = false;
                }

                // grant all functions for standard user
                if (userGroupModel.Role == UserRole.User)
                {
                    // For standard users, every function that is not a security-area function is
                    // granted. The true flag only adds missing links and never removes existing
                    // ones.
                    foreach (IFunctionModel functionModel in this.functionService.Value.GetFunctions())
                    {
                        if (!this.functionService.Value.IsSecurityAreaFunction(functionModel))
                        {
                            ChangeFunctionAssociation(userModel, functionModel, repository, true);
                        }
                    }
                }

                // All changes staged above, including group, zones and functions, are written in
                // this single SaveChanges call.
                repository.Update(userModel);
                repository.SaveChanges("ChangeLogUserGroupAssociationChanged", new LocalizationElement(userModel.EntityName), new LocalizationElement(userGroupModel.EntityName));
            }
        }

        /// <summary>
        /// Sets the email and the remote-access flag together, and picks one change-log entry to
        /// describe the change.
        /// </summary>
        public void UpdateRemoteAccess(IUserModel model, String emailAddress, Boolean remoteAccessEnabled)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                Boolean wasRemoteAccessEnabled = model.RemoteAccessEnabled;
                model.EmailAddress = emailAddress;
                model.RemoteAccessEnabled = remoteAccessEnabled;
                repository.Update(model);

                String changeLog = String.Empty;
                // The log entry depends only on whether the flag changed. If it went false to
                // true, "enabled" is logged. If the flag did not change, the email entry is logged
                // even when the address is also the same.
                if (wasRemoteAccessEnabled != model.RemoteAccessEnabled)
                {
                    changeLog = model.RemoteAccessEnabled ? "ChangeLogUserRemoteAccessEnabled" : "ChangeLogUserRemoteAccessDisabled";
                }
                else
                {
                    changeLog = "ChangeLogUserUpdatedEmailAddress";
                }

                repository.SaveChanges(changeLog, new LocalizationElement(model.EntityName));
            }
        }

        public void UpdateName(IUserModel user, String newName)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // The old name is read before it is overwritten, because the change log records
                // both names.
                String oldName = user.EntityName;
                user.EntityName = newName;
                repository.Update(user);

                repository.SaveChanges("ChangeLogUpdateUserName", new LocalizationElement(oldName), new LocalizationElement(newName));
            }
        }

        /// <summary>
        /// Besides the user, this also renames the user's profile right and that right's profile,
        /// all in the same save.
        /// </summary>
        public void UpdateLogicalName(IUserModel user, String newName)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                String oldName = user.LogicalName;
                user.LogicalName = newName;
                repository.Update(user);
                UpdateDependingModelsOnLogicalNameChanged(user, newName, repository);

                repository.SaveChanges("ChangeLogUpdateUserLogicalName", new LocalizationElement(oldName), new LocalizationElement(newName));
            }
        }

        public void UpdatePin(IUserModel user, String pinCode)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Stores a hash of the PIN; a null or empty PIN is stored as an empty string, not
                // hashed.
                user.PinCode = string.IsNullOrEmpty(pinCode) ? string.Empty : this.cryptographyHelperCreator(null).HashPassword(pinCode);
                repository.Update(user);
                repository.SaveChanges("ChangeLogUpdateUserPin", new LocalizationElement(user.EntityName));
            }
        }

        public void UpdateResetPin(IUserModel user, Boolean reset)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Stores the reset flag as given and logs the change under the user's name.
                user.ResetPinCode = reset;
                repository.Update(user);
                repository.SaveChanges("ChangeLogUpdateUserResetPin", new LocalizationElement(user.EntityName));
            }
        }

        public void UpdateAlarmPin(IUserModel user, String pinCode)
        {
            // AlarmPinCode is not hashed
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // ChangeUserRole later parses this value as an integer for zone managers, so a
                // non-numeric value stored here can make that method throw.
                user.AlarmPinCode = pinCode;
                repository.Update(user);
                repository.SaveChanges("ChangeLogUpdateUserAlarmPin", new LocalizationElement(user.EntityName));
            }
        }

        public void UpdateAndSavePassword(IUserModel user, string password)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                this.UpdatePassword(user, password, repository);
                repository.SaveChanges("ChangeLogUpdateUserPassword", false, new LocalizationElement(user.EntityName));
            }
        }

        /// <summary>
        /// Hashes the new password, or stores an empty string for null or empty input. It always
        /// sets ResetPassword to true, even when clearing the password, and stages the change
        /// without saving.
        /// </summary>
        public void UpdatePassword(IUserModel user, String newPassword, IRepository repository)
        {
            user.Password = string.IsNullOrEmpty(newPassword) ? string.Empty : cryptographyHelperCreator(null).HashPassword(newPassword);
            user.ResetPassword = true;
            IObservableCollection<IPhysicalDeviceModel> lockerDevice =
                repository.GetAssociatedEntities<IPhysicalDeviceModel>(user, QualifiedNames.Ets.IdUserToLockedDevicesAssociation);

            // Adds a locked-device link for every physical device the user is not yet linked to.
            // Devices are compared by Id.Id, so existing links are never duplicated.
            foreach (IPhysicalDeviceModel device in this.devicesCollectionProvider.GetAllPhysicalDevices())
            {
                if (lockerDevice.All(d => d.Id.Id != device.Id.Id))
                {
                    repository.CreateAssociation(user, device, QualifiedNames.Ets.IdUserToLockedDevicesAssociation);
                }
            }

            repository.Update(user);
        }

        /// <summary>
        /// A null active toggles the link, true makes sure it exists, and false makes sure it is
        /// gone. The method returns true if it created a link, false if it deleted one, and null if
        /// nothing changed. For example, active=true when the link already exists returns null, and
        /// active=null with no link creates it and returns true.
        /// </summary>
        public bool? ChangeFunctionAssociation(IUserModel user, IFunctionModel function, IRepository repository, bool? active = null)
        {
            // Null entries in the associated set count as no match, so they never block creating
            // the link.
            bool userHasFunctionAssociated = repository.GetAssociatedEntities<IFunctionModel>(user, QualifiedNames.Ets.IdUserToFunctionAssociation)
                .Any(existingFunction => existingFunction?.Id.Equals(function?.Id) ?? false);
            if (active != false && !userHasFunctionAssociated)
            {
                this.functionService.Value.CreateAssociationToUser(function, user, repository);
                return true;
            }

            if (active != true && userHasFunctionAssociated)
            {
                this.functionService.Value.DeleteAssociationToUser(function, user, repository);
                return false;
            }

            return null;
        }

        public void ChangeFunctionAssociation(IUserModel user, IFunctionModel function, bool? active = null)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // SaveChanges is called only when a link was actually created or deleted; if the
                // result is null, the repository is disposed without saving.
                bool? result = this.ChangeFunctionAssociation(user, function, repository, active);
                if (result == true)
                {
                    repository.SaveChanges("ChangeLogCreateUserFunctionAccess", new LocalizationElement(user.EntityName), new LocalizationElement(function.EntityName));
                }
                else if (result == false)
                {
                    repository.SaveChanges("ChangeLogDeleteUserFunctionAccess", new LocalizationElement(user.EntityName), new LocalizationElement(function.EntityName));
                }
            }
        }

        /// <summary>
        /// Applies the same active flag to each function. It always saves once with a
        /// location-based change-log entry, even if no function changed or the array is empty.
        /// </summary>
        public void ChangeFunctionsAssociation(IUserModel user, ILocationModel locationModel, IFunctionModel[] functions, bool active)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                foreach (IFunctionModel functionModel in functions)
                {
                    this.ChangeFunctionAssociation(user, functionModel, repository, active);
                }
                repository.SaveChanges(active ? "ChangeLogCreateUserFunctionsAccess" : "ChangeLogDeleteUserFunctionsAccess", new LocalizationElement(user.EntityName), new LocalizationElement(locationModel.EntityName));
            }
        }

        /// <summary>
        /// False only for the built-in admin and security user types; every other type can have
        /// visualization access configured.
        /// </summary>
        public Boolean IsVisuAccessConfigurable(IUserModel user)
        {
            return !new[] {BuiltInUserTypes.AdminUser, BuiltInUserTypes.SecurityUser}.Contains(user.Type);
        }

        #endregion

        #region Private methods

        #region rights

        /// <summary>
        /// Returns the first of the user's rights that has at least one profile linked. It returns
        /// null if the rights collection is null or no right has a profile.
        /// </summary>
        private static IRightModel GetAssociatedProfileRight(IUserModel user, IRepository repository)
        {
            IObservableCollection<IRightModel> rightsModels = repository.GetAssociatedEntities<IRightModel>(user, QualifiedNames.Ets.IdUserToRightAssociation);
            if (rightsModels == null)
            {
                return null;
            }

            return rightsModels.FirstOrDefault(a => repository.GetAssociatedEntities<IProfileModel>(a, QualifiedNames.Ets.IdRightsToProfileAssociation).Any());
        }

        /// <summary>
        /// Returns the first profile linked to the right, or null if the right is null or has no
        /// profiles.
        /// </summary>
        private static IProfileModel GetAssociatedProfile(IRightModel rightModel, IRepository repository)
        {
            if (rightModel != null)
            {
                IObservableCollection<IProfileModel> profiles = repository.GetAssociatedEntities<IProfileModel>(rightModel, QualifiedNames.Ets.IdRightsToProfileAssociation);
                if (profiles.Any())
                {
                    return profiles.FirstOrDefault();
                }
            }

            return null;
        }

        /// <summary>
        /// Sets both names of the profile to the raw new name, the same way CreateUserProfile names
        /// it after the user's LogicalName. A null right or a missing profile makes this do
        /// nothing.
        /// </summary>
        private static void UpdateAssociatedProfileLogicalName(IRightModel rightModel, String newName, IRepository repository)
        {
            IProfileModel profile = GetAssociatedProfile(rightModel, repository);
            if (profile != null)
            {
                profile.LogicalName = newName;
                profile.EntityName = profile.LogicalName;

                repository.Update(profile);
            }
        }

        /// <summary>
        /// The right's name comes from rightsService.CreateRightName, which matches how
        /// CreateFullAccessUserRight names it. The renamed right is returned so that its profile
        /// can be renamed next.
        /// </summary>
        private IRightModel UpdateAssociatedRightLogicalName(IUserModel user, String newName,
            IRepository repository)
        {
            IRightModel rightModel = GetAssociatedProfileRight(user, repository);
            if (rightModel != null)
            {
                rightModel.LogicalName = this.rightsService.CreateRightName(newName);
                rightModel.EntityName = rightModel.LogicalName;

                repository.Update(rightModel);

                return rightModel;
            }

            return null;
        }

        /// <summary>
        /// The right is found and renamed first, and its return value is passed on to the profile
        /// rename; if the user has no profile right, both renames are skipped.
        /// </summary>
        private void UpdateDependingModelsOnLogicalNameChanged(IUserModel user, string newName, IRepository repository)
        {
            UpdateAssociatedProfileLogicalName(UpdateAssociatedRightLogicalName(user, newName, repository),
                newName, repository);
        }

        /// <summary>
        /// The right is created with three true flags; its profile is created and linked before the
        /// right is returned to CreateUser.
        /// </summary>
        private IRightModel CreateFullAccessUserRight(IProjectModel projectModel, IUserModel userModel, IRepository repository)
        {
            IRightModel model = this.rightsService.CreateRight(projectModel, this.rightsService.CreateRightName(userModel.LogicalName), true, true, true, repository);

            CreateUserProfile(projectModel, userModel, model, repository);

            return model;
        }

        private void CreateUserProfile(IProjectModel projectModel, IUserModel user, IRightModel right, IRepository repository)
        {
            // The profile's parent id is the Id of the first entry in the project's profile child
            // collection; First throws an InvalidOperationException if that collection is empty.
            IProfileModel profile = modelCreator.Create<IProfileModel>(repository, repository.GetChildCollection<IProfileModel>(projectModel, QualifiedNames.Ets.IdProfileCollection).First().Id,
                QualifiedNames.Ets.IdProfileCollection,
                prfl => prfl.EntityName = user.LogicalName,
                prfl => prfl.LogicalName = user.LogicalName,
                prfl => prfl.Type = TypedElementTypeEnum.Profile,
                prfl => prfl.SubType = TypedElementSubTypeEnum.UserProfile,
                prfl => prfl.UiType = UiTypeEnum.Profile);

            repository.CreateAssociation(profile, right, QualifiedNames.Ets.IdProfileToRightsAssociation);
        }

        /// <summary>
        /// A right is deleted only when every user linked to it under the user-collection name is
        /// this user. A right with no linked users also passes All, so it is deleted as well.
        /// </summary>
        private void DeleteFullAccessRightOfUser(IUserModel user, IRepository repository)
        {
            IObservableCollection<IRightModel> rightsModels = repository.GetAssociatedEntities<IRightModel>(user, QualifiedNames.Ets.IdUserToRightAssociation);
            if (rightsModels != null)
            {
                foreach (IRightModel rightModel in rightsModels)
                {
                    if (repository.GetAssociatedEntities<IUserModel>(rightModel, QualifiedNames.Ets.IdUserCollection).All(usr => usr.Equals(user)))
                    {
                        repository.Delete(rightModel);
                        DeleteUserProfile(rightModel, repository);
                    }
                }
            }
        }

        private void DeleteUserProfile(IRightModel right, IRepository repository)
        {
            // SingleOrDefault throws if more than one profile is linked to the right.
            IProfileModel profile = repository.GetAssociatedEntities<IProfileModel>(right, QualifiedNames.Ets.IdRightsToProfileAssociation).SingleOrDefault();
            if (profile != null)
            {
                repository.Delete(profile);
            }
        }
        #endregion

        private void CreateAssociation(IRepository repository, IUserModel userModel, IUserGroupModel userGroupModel)
        {
            repository.CreateAssociation(userModel, userGroupModel, QualifiedNames.Ets.IdUserToUserGroupAssociation);
        }

        private void DeleteAssociationsToGroups(IRepository repository, IUserModel userModel)
        {
            repository.DeleteAssociations(userModel, QualifiedNames.Ets.IdUserToUserGroupAssociation);
        }

        /// <summary>
        /// Lowest of three chained overloads: qualified name, then current project, then a new
        /// repository, then GetChildCollection on that repository.
        /// </summary>
        private IObservableCollection<T> GetCollection<T>(IRepository repository, IProjectModel projectModel, QualifiedName qualifiedName) where T : class
        {
            return repository.GetChildCollection<T>(projectModel, qualifiedName);
        }

        /// <summary>
        /// The repository is disposed before the caller uses the returned collection.
        /// </summary>
        private IObservableCollection<T> GetCollection<T>(IProjectModel projectModel, QualifiedName qualifiedName) where T : class
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                return this.GetCollection<T>(repository, projectModel, qualifiedName);
            }
        }

        private IObservableCollection<T> GetCollection<T>(QualifiedName qualifiedName) where T : class
        {
            return this.GetCollection<T>(this.currentProjectProvider.GetCurrentOpenedProject(), qualifiedName);
        }

        /// <summary>
        /// Returns the smallest non-negative id no existing user has. For example, ids {0, 1, 3}
        /// give 2, and an empty array gives 0. The cost grows with the square of the number of
        /// users.
        /// </summary>
        private int GetFirstFreeUserId(IUserModel[] users)
        {
            //Trying to get a free user id
            int newUserId = 0;
            while (true)
            {
                if (users.All(usr => usr.UserId != newUserId))
                {
                    break;
                }

                newUserId++;
            }

            return newUserId;
        }

        /// <summary>
        /// For Administrator, returns the mapped default name, or "Administrator" if there is no
        /// mapping, without making it unique. For other roles, the validator makes the requested or
        /// default login name unique against the existing logical names.
        /// </summary>
        private string CreateLogicalName(IUserModel[] users, UserRole role, string defaultLoginName)
        {
            if (role.Equals(UserRole.Administrator))
            {
                return LogicalNameDefaultMapping.GetLogicalName(EntityType.UserType, UserRole.Administrator.ToString()) ?? UserRole.Administrator.ToString();
            }

            return this.namePropertyValidator.CreateLogicalName(new HashSet<String>(users.Select(u => u.LogicalName)), this.GetLogicalName(defaultLoginName));
        }

        /// <summary>
        /// Uses the mapped default name for the None role only when no login name was passed in.
        /// </summary>
        private string GetLogicalName(string defaultLoginName)
        {
            return defaultLoginName ?? LogicalNameDefaultMapping.GetLogicalName(EntityType.UserType, UserRole.None.ToString());
        }

        /// <summary>
        /// Returns the first group whose role matches, or null if the collection is null or no
        /// group matches.
        /// </summary>
        private IUserGroupModel UserGroupModel(IRepository repository, IProjectModel projectModel, UserRole role)
        {
            IUserGroupModel[] userGroups = this.GetCollection<IUserGroupModel>(repository, projectModel, QualifiedNames.Ets.IdUserGroupCollection)?.ToArray();

            if (userGroups == null)
            {
                return null;
            }

            return userGroups.FirstOrDefault(g => g.Role.Equals(role));
        }

        /// <summary>
        ///     Adding new user to existing functions,
        ///     "old" user is admin, standard user added automatically
        /// </summary>
        private void CreateAssociationsToFunctions(IRepository repository, IProjectModel projectModel, UserRole role, IUserModel userModel)
        {
            // Runs for every role except User, and links only the project's functions that are not
            // security-area functions.
            if (role != UserRole.User)
            {
                this.functionService?.Value?.GetFunctions(projectModel).ForEach(function =>
                {
                    if (!functionService.Value.IsSecurityAreaFunction(function))
                    {
                        this.functionService.Value.CreateAssociationToUser(function, userModel, repository);
                    }
                });
            }
        }

        #endregion
    }
}
