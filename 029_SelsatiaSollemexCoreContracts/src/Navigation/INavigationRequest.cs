/*
 * A navigation target: uri, region, skip flag and source name.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System;

    public interface INavigationRequest
    {
        Uri RequestUri { get; }

        string RegionName { get; }

        bool SkipStep { get; }

        string NavigationSource { get; }

        /// <summary>
        /// RegionName has no setter, so this method is the way to change it.
        /// </summary>
        void SetRegionName(string regionName);
    }
}
