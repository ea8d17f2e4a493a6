/*
 * Declares one navigation call that takes an identified object and brings the view to it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces
{
    internal interface ILocatableItemNavigationHelper
    {
        void NavigateToItemWithAssistantSupport(IIdObject target);
    }
}
