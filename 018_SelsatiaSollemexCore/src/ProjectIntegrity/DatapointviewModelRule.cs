/*
 * Checks each datapoint view model that GetObjectsToCheck selects for a non-blank TypeUrn through
 * CheckPropertyToBeNotEmpty.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;

   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

   public class DatapointviewModelRule : ProjectIntegrityRuleBase<IDatapointviewModel>
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         IEnumerable<IDatapointviewModel> datapointviewModels = this.GetObjectsToCheck(objectsToBeChecked);
         foreach (var datapointviewModel in datapointviewModels)
         {
            // Null, empty and whitespace-only values all fail the predicate; one result is yielded
            // per model.
            yield return this.CheckPropertyToBeNotEmpty(datapointviewModel, model => !string.IsNullOrWhiteSpace(model.TypeUrn), "TypeUrn", repository);
         }
      }
   }
}
