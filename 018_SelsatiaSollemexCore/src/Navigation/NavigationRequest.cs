/*
 * An immutable navigation target apart from RegionName, which SetRegionName changes so stored
 * history steps can follow a renamed region. A null navigation source is stored as an empty
 * string.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class NavigationRequest : INavigationRequest
    {
        public NavigationRequest(Uri uri, string regionName, bool skipStep, string navigationSource = null)
        {
            this.RequestUri = uri;
            this.RegionName = regionName;
            this.SkipStep = skipStep;
            this.NavigationSource = navigationSource ?? string.Empty;
        }

        public Uri RequestUri { get; }

        public string RegionName { get; private set; }

        public bool SkipStep { get; }

        public string NavigationSource { get; }

        public void SetRegionName(string regionName)
        {
            this.RegionName = regionName;
        }

        public override string ToString()
        {
            // Region first, then URI: region MainRegion with URI Home prints "MainRegion <- Home".
            return $"{this.RegionName} <- {this.RequestUri}";
        }
    }
}
