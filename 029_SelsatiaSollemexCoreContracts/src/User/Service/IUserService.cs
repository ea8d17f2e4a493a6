/*
 * Manages users and user groups. It exposes observable lists of both and supports creating users
 * and looking them up by predicate, role or group. It checks associations against roles, groups
 * and zones, updates single fields and handles passwords. It also changes function and zone
 * associations, deletes users and associations, and sets remote access. Pairs such as
 * UpdateAndSavePassword and UpdatePassword differ in that only the second takes an IRepository.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.User.Service
{
	public interface IUserService
	{
		IObservableCollection<IUserGroupModel> UserGroups { get; }
		IObservableCollection<IUserModel> Users { get; }

		/// <summary>
		/// Takes no arguments, so the role, name and repository come from the implementation; the
		/// CreateUser overloads below take them explicitly.
		/// </summary>
		IUserModel CreateAndSaveUser();

		/// <summary>
		/// Returns a groups associated to the given user model.
		/// </summary>
		/// <param name="user"></param>
		/// <returns>A collection of IUserGroupModels.</returns>
		IObservableCollection<IUserGroupModel> GetAssociatedGroups(IUserModel user);

		IObservableCollection<IFunctionModel> GetAssociatedFunctions(IUserModel user);

		IEnumerable<IUserModel> GetUserBy(System.Predicate<IUserModel> func);

		/// <summary>
		/// When role is omitted, it defaults to UserRole.User.
		/// </summary>
		IEnumerable<IUserGroupModel> GetAllGroupsAssignableByUser(UserRole role = UserRole.User);

		IEnumerable<IUserModel> GetByGroup(UserRole userRole);

		/// <summary>
		/// Three overloads test a user's association with a role, a specific group or a zone.
		/// </summary>
		bool IsAssociated(IUserModel userModel, UserRole userRole);
		bool IsAssociated(IUserModel userModel, IUserGroupModel userGroupModel);
		bool IsAssociated(IUserModel userModel, IZoneModel zoneModel);

		void Update(IUserModel user);
		void UpdateName(IUserModel user, string newName);
		void UpdateLogicalName(IUserModel user, string newLogicalName);
		void UpdatePin(IUserModel user, string pinCode);
		void UpdateResetPin(IUserModel user, bool reset);
		void UpdateAlarmPin(IUserModel model, string pinCode);

		void UpdateAndSavePassword(IUserModel user, string password);
		void UpdatePassword(IUserModel user, string password, IRepository repo);

		void ChangeUserRole(IUserModel userModel, IUserGroupModel userGroupModel);

		void CreateAndSaveUserZoneAssociation(IUserModel userModel, IZoneModel zoneModel);

		void DeleteAndSaveUserZoneAssociation(IUserModel userModel, IZoneModel zoneModel);

		/// <summary>
		/// Zones are a params array, so callers may pass none, one or many; the second overload
		/// adds a project model.
		/// </summary>
		IUserModel CreateUser(IRepository repository, UserRole role, string defaultUserName, string loginName, params IZoneModel[] zones);
		IUserModel CreateUser(IRepository repository, IProjectModel projectModel, UserRole role, string defaultUserName, string loginName, params IZoneModel[] zones);

		void UserDelete(IUserModel user, IRepository repository);

		/// <summary>
		/// Accepts any IServiceObject, not only users, plus the qualified name of the association
		/// kind to remove.
		/// </summary>
		void DeleteAssociations(IServiceObject entity, QualifiedName associationName, IRepository repository);

		/// <summary>
		/// The repository overload returns a nullable bool, while the other returns nothing; active
		/// defaults to null in both.
		/// </summary>
		bool? ChangeFunctionAssociation(IUserModel user, IFunctionModel function, IRepository repository, bool? active = null);
		void ChangeFunctionAssociation(IUserModel user, IFunctionModel function, bool? active = null);

		/// <summary>
		/// Unlike the single-function overloads, it takes a location, an array of functions and an
		/// active flag that has no default.
		/// </summary>
		void ChangeFunctionsAssociation(IUserModel user, ILocationModel locationModel, IFunctionModel[] functions, bool active);

		bool IsVisuAccessConfigurable(IUserModel user);

		IProfileModel GetAssociatedProfile(IUserModel user);

		void UpdateRemoteAccess(IUserModel model, string emailAddress, bool remoteAccessEnabled);
	}
}
