namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;
   using System.Linq;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.Universal.Types;

   /// <summary>
   /// to repair or tdeal with issues from issue HTBU-11985.
   /// When in the app configuration the customer adds e.g. an alarms on/off button, the SyriTroServer.gpd file
   /// is updated (to avoid this file from updating uncheck the toggle modification file writing from project settings)
   /// to only contain one application for the entries "AlarmRoots" and "AlarmConfigFiles".
   /// Difference between the customer and test case file was that the customer had more than one Entries in AlarmRoots or AlarmConfigFiles.
   /// </summary>
   public class AlarmsystemApplicationRule : ProjectIntegrityRuleBase<IApplicationModel>, IProjectIntegrityRepairer
   {
      /// <inheritdoc />
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         // Only the first application of type Alarm is examined.
         var applicationModel = this.GetAlarmApplicationModel(objectsToBeChecked);

         if (applicationModel != null)
         {
            // as it is a repairer, size greater than one fails
            if (repository.GetChildCollection<IFileModel>(applicationModel, QualifiedName.AlarmRoots).Count() > 1 ||
                repository.GetChildCollection<IFileModel>(applicationModel, QualifiedName.AlarmConfigFiles).Count() > 1)
            {
               yield return "There are more than one Entries in AlarmRoots or AlarmConfigFiles collection.";
            }
         }
      }

      /// <inheritdoc />
      public IEnumerable<string> CheckAndRepair(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         // Validate yields at most one message, so this body runs at most once per call.
         foreach (var message in this.Validate(objectsToBeChecked, repository))
         {
            // get the application model that satisfies our criteria
            var applicationModel = this.GetAlarmApplicationModel(objectsToBeChecked);

            // now navigate to the AlarmRoots and AlarmConfigFiles collections and remove the Entries
            foreach (var item in repository.GetChildCollection<IFileModel>(applicationModel, QualifiedName.AlarmRoots))
            {
               // Every entry is deleted, not just the extras, so both collections are left empty.
               repository.Delete(item);
            }

            foreach (var item in repository.GetChildCollection<IFileModel>(applicationModel, QualifiedName.AlarmConfigFiles))
            {
               repository.Delete(item);
            }

            // Deletions are saved before the message is yielded; if the caller stops enumerating
            // early, nothing is deleted or saved.
            repository.SaveChanges(false);
            yield return message + " Removed the Entries";
         }
      }

      /// <summary>
      /// Gets the alarm application model to be checked from the list of objectsToBeChecked
      /// </summary>
      /// <param name="objectsToBeChecked">The objects to be checked.</param>
      /// <returns>The alarm application model, or null if there is none.</returns>
      private IApplicationModel GetAlarmApplicationModel(IList<IServiceObject> objectsToBeChecked)
      {
         return this.GetObjectToCheck(objectsToBeChecked, applicationModel => applicationModel.Type == ApplicationType.Alarm);
      }
   }
}
