/*
 * Runs three non-empty checks on each channelview model that GetObjectsToCheck selects: Urn,
 * ChannelTypeId and ChannelTypeUrn, each of which counts null, empty or whitespace as empty.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;

   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Channel;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

   public class ChannelviewModelRule : ProjectIntegrityRuleBase<IChannelviewModel>
   {
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         IEnumerable<IChannelviewModel> channelViewModelsToBeChecked = this.GetObjectsToCheck(objectsToBeChecked);
         foreach (var channelViewModel in channelViewModelsToBeChecked)
         {
            // Three results are yielded per model in this fixed order, whatever each check
            // returns, so two models give six entries.
            yield return this.CheckPropertyToBeNotEmpty(channelViewModel, model => !string.IsNullOrWhiteSpace(model.Urn), "Urn", repository);
            yield return this.CheckPropertyToBeNotEmpty(channelViewModel, model => !string.IsNullOrWhiteSpace(model.ChannelTypeId), "ChannelTypeId", repository);
            yield return this.CheckPropertyToBeNotEmpty(channelViewModel, model => !string.IsNullOrWhiteSpace(model.ChannelTypeUrn), "ChannelTypeUrn", repository);
         }

      }
   }
}
