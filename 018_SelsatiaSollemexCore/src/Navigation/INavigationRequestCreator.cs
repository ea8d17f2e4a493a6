/*
 * Declares a contract for building navigation requests aimed at a named view and region.
 */
namespace Selsatia.Sollemex.Core.Navigation
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal.Interfaces;

    public interface INavigationRequestCreator
    {
        /// <summary>
        /// Only the view and region names are required; the other arguments default to null or
        /// false.
        /// </summary>
        INavigationRequest CreateNavigationRequest(
            string viewName, 
            string regionName, 
            IIdObject modelUri = null, 
            IDictionary<string, string> queryParameter = null, 
            bool skipStep = false);
    }
}
