/*
 * Builds an INavigationRequest from a view name. It starts a relative RestUri with that name, then
 * appends a ServiceObjectUri parameter when a model id is given. It then appends each query pair
 * in dictionary order and wraps the result with the region, skip flag and source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class NavigationRequestCreator : INavigationRequestCreator
    {
        public INavigationRequest CreateNavigationRequest(string viewName,
            string regionName,
            IIdObject modelId = null,
            IDictionary<string, string> queryParameter = null,
            bool skipStep = false,
            string navigationSource = null)
        {
            var restUri = new RestUri(viewName, UriKind.Relative);

            if (modelId != null)
            {
                // The result is reassigned, so ServiceObjectUri always comes before the caller's
                // query parameters.
                restUri = restUri.AppendParameter("ServiceObjectUri", modelId.UriString);
            }

            if (queryParameter != null && queryParameter.Any())
            {
                // Aggregate folds the pairs onto the running RestUri. For example, {a:1, b:2}
                // appends a and then b.
                restUri = queryParameter.Aggregate<KeyValuePair<string, string>, RestUri>(restUri, (current, pair) => current.AppendParameter(pair.Key, pair.Value));
            }

            return new NavigationRequest(restUri, regionName, skipStep, navigationSource);
        }
    }
}
