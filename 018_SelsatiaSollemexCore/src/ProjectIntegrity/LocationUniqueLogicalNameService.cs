namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;
   using System.Linq;

   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Buildings;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.Universal.Logging;

   /// <summary>
   /// Implementation of <see cref="IProjectIntegrityService"/>.
   /// This implementation checks if logical names of locations are unique.
   /// </summary>
   /// <seealso cref="LocationUniqueLogicalNameService" />
   public class LocationUniqueLogicalNameService : IProjectIntegrityService
   {
       /// <summary>
       /// The logger.
       /// </summary>
       private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(LocationUniqueLogicalNameService));

      /// <summary>
      /// The repository factory.
      /// </summary>
      private readonly IRepositoryFactory repositoryFactory;

      /// <summary>
      /// Gets the validation messages.
      /// </summary>
      /// <value>
      /// The validation messages.
      /// </value>
      public List<string> ValidationMessages { get; } = new List<string>();

      /// <summary>
      /// Initializes a new instance of the <see cref="LocationUniqueLogicalNameService"/> class.
      /// </summary>
      /// <param name="repositoryFactory">The repository factory.</param>
      public LocationUniqueLogicalNameService(IRepositoryFactory repositoryFactory)
      {
          this.repositoryFactory = repositoryFactory;
      }

      /// <summary>
      /// Shoudl repair and validate the specific rules of the implemented service.
      /// </summary>
      /// <returns><c>true</c> if repair was successfully; if validation was successfull; <c>false</c> otherwise</returns>
      public bool RepairAndValidate()
      {
         // Messages from a previous run are dropped so the list only reflects this call.
         this.ValidationMessages.Clear();
         // Maps each logical name to the first location seen with it, so later duplicates can name
         // both locations in the message.
         Dictionary<string, ILocationModel> validatedLocations = new Dictionary<string, ILocationModel>();
         bool validationSuccess = true;

         // The repository is disposed when the scan ends, so every lookup must happen inside this
         // block.
         using (var repository = this.repositoryFactory.CreateRepository())
         {
            IEnumerable<ILocationModel> l = repository.GetAllServiceObjects().OfType<ILocationModel>();
            foreach (ILocationModel location in l)
            {
               // Keys use the dictionary's default ordinal comparer, so names that differ only in
               // case count as distinct. Three locations sharing one name give two messages, each
               // naming the first one.
               if (location.LogicalName == null)
               {
                  continue;
               }

               if (validatedLocations.ContainsKey(location.LogicalName))
               {
                  string message = $"Duplicated logical name found: '{location.LogicalName}' in building structure. Please remove either '{location.EntityName}' or '{validatedLocations[location.LogicalName].EntityName}' and create it anew";
                  this.ValidationMessages.Add(message);
                  Log.Error(message);
                  validationSuccess = false;
               }
               else
               {
                  // Only the first occurrence is kept; later duplicates never replace it.
                  validatedLocations.Add(location.LogicalName, location);
               }
            }
         }

         // currently not possible to repair -> validation error
         return validationSuccess;
      }

      /// <summary>
      /// Should repair the specific rules of the implemented service.
      /// </summary>
      /// <returns><c>true</c> if repair was successfully; otherwise <c>false</c>.</returns>
      public bool Repair()
      {
          // This service has nothing to repair, so it reports success without touching the
          // repository.
          return true;
      }
   }
}
