/*
 * Decides whether a service object takes part in the hash-based merge by testing it against a
 * fixed set of model interfaces. These cover project, system settings, location, trade, channel,
 * component, subcomponent, data point, the channel and data point view models, user, profile and
 * right.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal static class MergeWhiteList
    {
        public static bool IsSupported(IServiceObject serviceObject)
        {
            // These are interface type tests, so an object that implements any one of them is
            // supported. A null object matches none of them and gives false.
            if (serviceObject is IProjectModel ||
                serviceObject is ISystemSettingsModel ||
                serviceObject is ILocationModel ||
                serviceObject is ITradeModel ||
                serviceObject is IChannelModel ||
                serviceObject is IComponentModel ||
                serviceObject is ISubComponentModel ||
                serviceObject is IDataPointModel ||
                serviceObject is IChannelviewModel ||
                serviceObject is IDatapointviewModel ||
                serviceObject is IUserModel ||
                serviceObject is IProfileModel ||
                serviceObject is IRightModel)
            {
                return true;
            }

            return false;
        }
    }
}
