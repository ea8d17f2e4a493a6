/*
 * Checks that each channelview that supports a timer is linked to exactly one function timer
 * channel, and reports any other count. Unlike the neighbouring rules it implements
 * IProjectIntegrityRule directly and selects models with OfType, and it never repairs anything.
 */
namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Types;

    public class Channelview2FunctionTimerReferenceRule : IProjectIntegrityRule
    {
        public IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            // Channelviews with SupportsTimer false are skipped entirely, whatever associations
            // they have.
            var channelviewsWithFunctionTimerReferences = objectsToBeChecked.OfType<IChannelviewModel>().Where(channelViewModelToBeChecked => channelViewModelToBeChecked.SupportsTimer);
            foreach (var channelviewModel in channelviewsWithFunctionTimerReferences)
            {
                var count = repository.GetAssociatedEntities<Core.Contracts.IChannelModel>(channelviewModel, QualifiedNames.ChannelviewToFunctionTimer).Count();
                // Zero links and two or more links are both reported; a count of 3, for example,
                // yields a message naming the channelview and the number 3.
                if (count != 1)
                {
                    yield return string.Format("Channelview '{0}' has {1} associated function timer channels. You may need to delete it and create a new one.", channelviewModel, count);
                }
            }
        }
    }
}
