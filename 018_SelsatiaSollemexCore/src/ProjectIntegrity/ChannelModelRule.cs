/*
 * Checks every channel model that GetObjectsToCheck picks from the list for a TypeUrn that is not
 * null, empty or whitespace, using the base class's CheckPropertyToBeNotEmpty helper.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;

   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

   public class ChannelModelRule : ProjectIntegrityRuleBase<IChannelSimpleModel>
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         IEnumerable<IChannelSimpleModel> channelSimpleModels = this.GetObjectsToCheck(objectsToBeChecked);

         foreach (var channelSimpleModel in channelSimpleModels)
         {
            // One result is yielded per model whatever the check returns, and only as the caller
            // enumerates.
            yield return this.CheckPropertyToBeNotEmpty(channelSimpleModel, model => !string.IsNullOrWhiteSpace(model.TypeUrn), "TypeUrn", repository);
         }
      }
   }
}
