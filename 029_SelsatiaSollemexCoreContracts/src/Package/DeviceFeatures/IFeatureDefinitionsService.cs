using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  /// <summary>
  /// When channelMatching is null, the first provided feature channel matches. providingDevice has
  /// to provide a feature. The lookup result is returned through an out parameter together with a
  /// bool.
  /// </summary>
  public interface IFeatureDefinitionsService
  {
    /// <summary>
    /// Tries to get a supported feature of a provided feature device channel for the given devices.
    /// </summary>
    /// <param name="channelMatching">A predicate to determine if the given provided feature channel 
    /// channel is matching. If it is null, the first provided feature channel matches.</param>
    /// <param name="providingDevice">The device hosting the channel matching the predicate. The
    /// device must provide a feature.</param>
    /// <param name="supportedFeatureResult">The result.</param>
    /// <param name="devicesToCheck">List of devices without any origin or external relation that must be checked</param>
    /// <returns></returns>
    bool TryGetSupportedFeature(
      Predicate<IPackageFeaturedChannel> channelMatching,
      IPhysicalDeviceModel providingDevice,
      out ICrossDeviceFeatureResult supportedFeatureResult,
      params IPhysicalDeviceModel[] devicesToCheck);

    /// <summary>
    /// Tries to get a supported feature of a provided feature device channel for the given devices.
    /// </summary>
    /// <param name="channelMatching">A predicate to determine if the given provided feature channel 
    /// channel is matching. If it is null, the first provided feature channel matches.</param>
    /// <param name="providingDevice">The device hosting the channel matching the predicate. The
    /// device must provide a feature.</param>
    /// <param name="supportedFeatureResult">The result.</param>
    /// <param name="repositoryWithNewItems">A repository with new (not stored) devices.</param>
    /// <param name="devicesToCheck">List of devices without any origin or external relation that must be checked</param>
    /// <returns></returns>
    bool TryGetSupportedFeature(
      Predicate<IPackageFeaturedChannel> channelMatching,
      IPhysicalDeviceModel providingDevice,
      out ICrossDeviceFeatureResult supportedFeatureResult,
      IRepository repositoryWithNewItems,
      params IPhysicalDeviceModel[] devicesToCheck);

    /// <summary>
    /// Finds the provided feature channel on the providing device that matches channelMatching.
    /// Returns false when there is none.
    /// </summary>
    bool TryGetProvidedFeatureChannel(
       Predicate<IPackageFeaturedChannel> channelMatching,
       IPhysicalDeviceModel providingDevice,
       out IPackageFeaturedChannel packageFeaturedChannel);
  }
}
