/*
 * Finds user profiles whose logical name matches no user in the same object list, and either
 * reports them or deletes them from the repository. Validate and CheckAndRepair share
 * GetOrphanedProfiles for the selection.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;
   using System.Linq;

   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.Core.Contracts.User.Model;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.Universal.Types;

   public class UserProfileRule : ProjectIntegrityRuleBase<IProfileModel>, IProjectIntegrityRepairer
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         var orphanedProfiles = this.GetOrphanedProfiles(objectsToBeChecked);
         foreach (var profile in orphanedProfiles)
         {
            yield return "Orphaned profile " + profile.LogicalName + " found, no user exists with this login";
         }
      }

      public IEnumerable<string> CheckAndRepair(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         var orphanedProfiles = this.GetOrphanedProfiles(objectsToBeChecked);

         foreach (var profile in orphanedProfiles)
         {
            repository.Delete(profile);
            yield return "deleted orphaned profile " + profile.LogicalName + ", no user exists with this login";
         }

         // Deletions are committed once, after the loop, so they are saved only if the caller
         // enumerates every message.
         repository.SaveChanges();
      }

      private IEnumerable<IProfileModel> GetOrphanedProfiles(IList<IServiceObject> objectsToBeChecked)
      {
         var profiles = objectsToBeChecked.OfType<IProfileModel>().ToList();
         var userModels = objectsToBeChecked.OfType<IUserModel>().ToList();

         foreach (var profile in profiles)
         {
            // Only users inside objectsToBeChecked count; with no IUserModel in the list, All
            // returns true and every profile of the UserProfile subtype is reported. Profiles of
            // other subtypes are never selected.
            if (profile.SubType == TypedElementSubTypeEnum.UserProfile && userModels.All(u => u.LogicalName != profile.LogicalName))
            {
               yield return profile;
            }
         }
      }
   }
}
