/*
 * Checks channel refs for agreement between their enabled flag, their visibility and whether the
 * channel ref service finds an associated channel. Validation is a lazy iterator, so checks run
 * only as the caller enumerates, yielding one message per violated condition. Each message is
 * suffixed with the delete hint from the base class for that model.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
   using System.Collections.Generic;
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Components;

   /// <summary>
   /// Class ensures the integrity for the channelRefs in a project.
   /// </summary>
   public class ChannelRefModelRule : ProjectIntegrityRuleBase<IChannelRefModel>
   {
      /// <summary>
      /// Placeholder {0} takes the id value and {1} the entity name.
      /// </summary>
      private const string MessageChannelRefEnabledWithoutAssocs = "ChannelRef id:{0}, name: '{1}' is enabled but has no associations.";
      private const string MessageChannelRefInvisibleButEnabled = "ChannelRef id:{0}, name: '{1}' is enabled but invisible.";
      private const string MessageChannelRefDisabledWithoutAssocs = "ChannelRef id:{0}, name: '{1}' is disabled but has associations.";

      /// <summary>
      /// Service to get information about channels.
      /// </summary>
      private readonly IChannelRefService channelRefService;

      /// <summary>
      /// Initializes a new instance of the <see cref="ChannelRefModelRule"/> class.
      /// </summary>
      /// <param name="channelRefService">Needed to get information about channels.</param>
      public ChannelRefModelRule(IChannelRefService channelRefService)
      {
         this.channelRefService = channelRefService;
      }

      /// <inheritdoc/>
      public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
      {
         foreach (var channelRefModel in this.GetObjectsToCheck(objectsToBeChecked))
         {
            // Computed once per model and appended to every message yielded for it.
            var parentDeleteMessage = this.GetDeleteHint(channelRefModel, repository);
            // This check and the disabled check below split on Enabled, so a model triggers at
            // most one of them; an enabled, invisible ref without a channel yields two messages.
            if (channelRefModel.Enabled && this.channelRefService.GetAssociatedChannel(channelRefModel, null) == null)
            {
               // For id 7 named Pump this yields "ChannelRef id:7, name: 'Pump' is enabled but has
               // no associations." followed by the hint.
               yield return string.Format(MessageChannelRefEnabledWithoutAssocs, channelRefModel.Id.Id, channelRefModel.EntityName) + parentDeleteMessage;
            }

            if (channelRefModel.Enabled && !channelRefModel.Visible)
            {
               yield return string.Format(MessageChannelRefInvisibleButEnabled, channelRefModel.Id.Id, channelRefModel.EntityName) + parentDeleteMessage;
            }

            // A disabled ref that still resolves to an associated channel is reported.
            if (!channelRefModel.Enabled && this.channelRefService.GetAssociatedChannel(channelRefModel, null) != null)
            {
               yield return string.Format(MessageChannelRefDisabledWithoutAssocs, channelRefModel.Id.Id, channelRefModel.EntityName) + parentDeleteMessage;
            }
         }
      }
   }
}
