/*
 * Checks each component model that GetObjectsToCheck selects for a TypeUrn that is not null, empty
 * or whitespace, handing the check to the base class's CheckPropertyToBeNotEmpty.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;

   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Components;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

   public class ComponentModelBaseRule : ProjectIntegrityRuleBase<IComponentModel>
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         IEnumerable<IComponentModel> componentModelBases = this.GetObjectsToCheck(objectsToBeChecked);
         foreach (var componentModelBase in componentModelBases)
         {
            // One result per model is yielded regardless of the outcome, and only when the caller
            // enumerates.
            yield return this.CheckPropertyToBeNotEmpty(componentModelBase, model => !string.IsNullOrWhiteSpace(model.TypeUrn), "TypeUrn", repository);
         }
      }
   }
}
