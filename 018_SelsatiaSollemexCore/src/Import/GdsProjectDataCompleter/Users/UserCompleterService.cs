/*
 * Completes user data for an imported or merged project. It gives device users unique numeric user
 * ids and makes sure each handled user's profile has a right. It also ensures administrators are
 * linked to every security area right, and removes rights and changed-password associations that
 * no longer connect to anything. A plain import works on the built-in admin users and records
 * nothing in a bag. A merge renumbers only the new device users around ids already taken, and
 * returns a scoped project-user patch bag. All additions and removals go directly into the shared
 * entry list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Import.Tools;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Users
{
    internal class UserCompleterService : IProjectDataCompleter
    {
        private readonly IUserService userService;
        private readonly Lazy<IMergeEntityRetriever> mergeEntityRetriever;
        private readonly Lazy<IEntityRetriever> entityRetriever;

        private readonly IAssociationEntryFactory associationEntryFactory;
        private readonly IXmlEntryFactory xmlEntryFactory;
        private readonly IPatchResultBag patchResultBag;
        private readonly Lazy<IList<IEntry>> entries;
        private readonly Lazy<IEntityLifetimeService> entityLifetimeService;

        public UserCompleterService(IRuntimeScope scope, IUserService userService, IAssociationEntryFactory associationEntryFactory,
            IXmlEntryFactory xmlEntryFactory, IPatchResultBag patchResultBag)
        {
            this.userService = userService;
            this.associationEntryFactory = associationEntryFactory;
            this.xmlEntryFactory = xmlEntryFactory;
            this.patchResultBag = patchResultBag;

            // Collaborators are resolved from the scope on first use; with a null scope each one
            // resolves to null.
            entries = new Lazy<IList<IEntry>>(() => scope?.Resolve<IList<IEntry>>());
            entityRetriever = new Lazy<IEntityRetriever>(() => scope?.Resolve<IEntityRetriever>());
            mergeEntityRetriever = new Lazy<IMergeEntityRetriever>(() => scope?.Resolve<IMergeEntityRetriever>());
            entityLifetimeService = new Lazy<IEntityLifetimeService>(() => scope?.Resolve<IEntityLifetimeService>());
        }

        #region Common

        public void ExecuteOnImport(IEnumerable<IEntry> deviceEntries)
        {
            // Only device users whose BuiltInType is Admin are renumbered; since no reserved ids
            // are passed, each keeps a nonzero id it does not share with an earlier one.
            IEnumerable<IXmlEntry> deviceUsers = entityRetriever.Value.GetUsers()?.Where(user => user.GetElementValue<BuiltInUserTypes>("BuiltInType").Equals(BuiltInUserTypes.Admin));

            PatchUserIds(null, null, deviceUsers);
            // No patch result is passed, so orphaned rights are removed from the entry list
            // without being recorded in a bag.
            CompleteUserRights(null, entityRetriever.Value.GetUsers(BuiltInUserTypes.Admin));
            RemoveObsoleteChangedPasswordAssocs();
        }

        #endregion

        #region For Merge

        public IPatchResult ExecuteOnMerge(IEnumerable<IEntry> deviceEntries)
        {
            // Everything recorded inside this scope lands in the project-user bag, which is
            // returned before the scope is disposed.
            using (patchResultBag.CreateScoped(PatchResultBagName.ProjectUser))
            {
                // Users already in the project are all known users minus the new ones from the
                // merge retriever; if there is no retriever, no user counts as new.
                IEnumerable<IXmlEntry> oldAppUsers = entityRetriever.Value.GetUsers().Except(mergeEntityRetriever.Value?.GetNewUsers() ?? new IXmlEntry[0]);
                // User models that the lifetime service flags as new are kept apart, and their ids
                // are reserved like those of existing users.
                IEnumerable<IUserModel> oldDeviceMergeUsers = userService.Users?.Where(user => entityLifetimeService.Value.EntityIsNew(user)).ToArray() ?? new IUserModel[0];
                // The remaining user models are kept only if an old application user has the same
                // entity id, so only their UserIds are reserved.
                IEnumerable<IUserModel> oldDeviceUsers = userService.Users?.Except(oldDeviceMergeUsers).Where(user => oldAppUsers.Any(oldUser => oldUser.GetEntityId().Equals(user?.Id?.Id))).ToArray();
                IEnumerable<IXmlEntry> newDeviceMergeUsers = mergeEntityRetriever.Value?.GetNewUsers().ToArray();

                PatchUserIds(oldDeviceMergeUsers, oldDeviceUsers, newDeviceMergeUsers);
                CompleteUserRights(patchResultBag.GetBag(PatchResultBagName.ProjectUser), newDeviceMergeUsers);

                return patchResultBag.GetBag(PatchResultBagName.ProjectUser);
            }
        }

        /// <summary>
        /// The ids of both model lists seed the set. Each device user then keeps a nonzero id not
        /// yet taken, or else gets the lowest free id counting up from 1. With taken ids {1, 2, 4},
        /// device users with ids 4, 0 and 7 become 3, 5 and 7.
        /// </summary>
        private void PatchUserIds(IEnumerable<IUserModel> newObvobexUsers, IEnumerable<IUserModel> oldUsers, IEnumerable<IXmlEntry> newDeviceUsers)
        {
            HashSet<int> userIds = new HashSet<int>(); 

            oldUsers?.ForEach(user => userIds.Add(user.UserId));
            newObvobexUsers?.ForEach(user => userIds.Add(user.UserId));

            int currentUserId = 1;
            foreach (IXmlEntry deviceUser in newDeviceUsers)
            {
                int deviceUserId = deviceUser.GetElementValue<int>("UserId");

                if (deviceUserId != 0 && userIds.Contains(deviceUserId) is false)
                {
                    userIds.Add(deviceUserId);
                    continue;
                }

                while (userIds.Contains(currentUserId))
                    currentUserId++;

                deviceUser.SetElementValue("UserId", currentUserId);
                userIds.Add(currentUserId);
            }
        }
        
        /// <summary>
        /// Drops any user's apply-changed-password association once one of its ends no longer
        /// resolves to an entity, so the entry list holds no dangling links.
        /// </summary>
        private void RemoveObsoleteChangedPasswordAssocs()
        {
            foreach (IXmlEntry user in entityRetriever.Value.GetEntries(QualifiedName.Users))
            {
                foreach (var changedPasswordAssoc in entityRetriever.Value.GetAssociationsAssociatedWith(user, QualifiedName.ApplyChangedPasswordAssociation))
                {
                    bool hasObsoleteEnds = changedPasswordAssoc.Ends.Any(end =>
                        entityRetriever.Value.GetBy(end.Uid) is null);

                    if (hasObsoleteEnds)
                        entries.Value.Remove(changedPasswordAssoc);
                }
            }
        }

        #endregion

        #region User Rights

        /// <summary>
        /// Rights and their associations are added first and orphaned rights are removed last; a
        /// null patch result means the removals are not recorded.
        /// </summary>
        private void CompleteUserRights(IPatchResult patchResult, IEnumerable<IXmlEntry> users)
        {
            SupplementRightModels(users);
            SupplementAdminAccessToAllSecuritryAreas(users);
            RemoveOrphanedRightModels(patchResult);
        }

        private void SupplementRightModels(IEnumerable<IXmlEntry> users)
        {
            foreach (IXmlEntry user in users)
            {
                AddMissingRights2ProfilesAssociations(user);
            }
        }

        /// <summary>
        /// A user without a profile, or whose profile already has a Rights2Profiles association, is
        /// left alone; otherwise one full-access right is created and linked to both the profile
        /// and the user.
        /// </summary>
        private void AddMissingRights2ProfilesAssociations(IXmlEntry user)
        {
            IXmlEntry userProfile = entityRetriever.Value.GetProfile(user);

            if (userProfile is null)
                return;

            bool profileHasRights = entityRetriever.Value.GetAssociatedEntities(userProfile.GetEntityId(), QualifiedName.Rights2Profiles).Any();

            if (profileHasRights)
                return;

            IXmlEntry userFullAccessRightModel = AddNewUserFullAccessRightModel(user);
            AddNewProfile2RightAssociation(userProfile, userFullAccessRightModel);
            AddNewRight2UserAssociation(user, userFullAccessRightModel);
        }

        private void AddNewRight2UserAssociation(IXmlEntry user, IXmlEntry right)
        {
            // Every association entry the factory yields for this link is added to the entry list.
            IEnumerable<IAssocEntry> assocEntries = associationEntryFactory.CreateAssociations(user.GetUriString(), right.GetUriString(),
                QualifiedName.Rights, QualifiedName.Rights, QualifiedName.Rights2Users);

            assocEntries.ForEach(entry => entries.Value.Add(entry));
        }

        private void AddNewProfile2RightAssociation(IXmlEntry userProfile, IXmlEntry userFullAccessRightModel)
        {
            IEnumerable<IAssocEntry> assocEntries = associationEntryFactory.CreateAssociations(
                userProfile.GetUriString(), userFullAccessRightModel.GetUriString(), QualifiedName.Profiles,
                QualifiedName.ProfileRights, QualifiedName.Rights2Profiles);

            assocEntries.ForEach(entry => entries.Value.Add(entry));
        }

        private IXmlEntry AddNewUserFullAccessRightModel(IXmlEntry user)
        {
            IXmlEntry userFullAccessRightModel = xmlEntryFactory.CreateUserFullAccessRightModel(user);
            entries.Value.Add(userFullAccessRightModel);
            return userFullAccessRightModel;
        }

        private void SupplementAdminAccessToAllSecuritryAreas(IEnumerable<IXmlEntry> users)
        {
            // Only users that are administrators by role and also among the given users get the
            // extra area access.
            IEnumerable<IXmlEntry> adminUsers = entityRetriever.Value.GetUsers(UserRole.Administrator).Intersect(users);
            AddMissingSecurityAreaAccess(adminUsers);
        }

        private void AddMissingSecurityAreaAccess(IEnumerable<IXmlEntry> users)
        {
            IEnumerable<IXmlEntry> availableSecurityAreas = entityRetriever.Value.GetSecurityAreaRights().ToArray();

            foreach (IXmlEntry user in users)
            {
                IEnumerable<IXmlEntry> associatedSecurityAreas = entityRetriever.Value.GetAssociatedSecurityAreaRights(user.GetEntityId()).ToArray();

                foreach (IXmlEntry availableSecurityArea in availableSecurityAreas)
                {
                    if (associatedSecurityAreas.Contains(availableSecurityArea))
                        continue;

                    AddNewRight2UserAssociation(user, availableSecurityArea);
                }
            }
        }

        private void RemoveOrphanedRightModels(IPatchResult patchResult)
        {
            // A right with no associated entities is removed and, when a patch result is given,
            // its file name is recorded for deletion.
            foreach (IXmlEntry right in entityRetriever.Value.GetEntries(QualifiedName.Rights))
            {
                if (entityRetriever.Value.GetAssociatedEntities(right.GetEntityId()).Any())
                    continue;

                entries.Value.Remove(right);
                patchResult?.AddEntitiesToDelete(right.FileName);
            }
        }

        #endregion
    }
}
