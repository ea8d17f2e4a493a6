/*
 * Chooses the breadcrumb label for functional-channel container navigation URIs, showing the timer
 * tile name when the URI carries a timer context and the scene tile name otherwise.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using System;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    public class TimerTileNameResolver : IBreadCrumbNameResolver
    {
        public bool CanResolve(Uri uri)
        {
            // Matches on the whole URI text as a prefix, so only URIs that begin with the view
            // name are claimed.
            return uri.ToString().StartsWith("FunctionalChannelContainerView");
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            // Any URI without this substring falls back to the scene label.
            if (uri.ToString().Contains("context=timer"))
                return new StaticBreadCrumbName(Properties.Resources.FunctionalChannelsTimerTileName);
            return new StaticBreadCrumbName(Properties.Resources.FunctionalChannelsSceneTileName);
        }
    }
}
