using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Modules.SyriTro.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
  /// <summary>
  /// Finds a channel on a providing device that offers a cross-device feature, then the first
  /// device whose first sub device is feature master and whose package supports that feature type.
  /// </summary>
  public class FeatureDefinitionsService : IFeatureDefinitionsService
  {
    readonly IRepositoryFactory repositoryFactory;
    readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
    readonly IDevicesCollectionProvider devicesCollectionProvider;
    readonly Func<ICrossDeviceFeatureResult> supportedFeatureResultCreator;

    public FeatureDefinitionsService(
      IRepositoryFactory repositoryFactory, 
      IAvailableDevicePackageCollection availableDevicePackageCollection,
      IDevicesCollectionProvider devicesCollectionProvider,
      Func<ICrossDeviceFeatureResult> supportedFeatureResultCreator)
    {
      this.repositoryFactory = repositoryFactory;
      this.availableDevicePackageCollection = availableDevicePackageCollection;
      this.devicesCollectionProvider = devicesCollectionProvider;
      this.supportedFeatureResultCreator = supportedFeatureResultCreator;
    }

    /// <summary>
    /// Tries to get a matching channel and its subdevice feature supported by the sub device.
    /// </summary>
    /// <param name="channelMatching">The <see cref="Predicate{T}"/> which matches a specific feature's channel to a desired requirement.</param>
    /// <param name="providingDevice">The device that provides a feature. E.g. KNX 4 fold inputs with light sensor features. </param>
    /// <param name="supportedFeatureResult">The output containing further information about the controlled channel and hosting sub device.</param>
    /// <param name="devicesToCheck">The devices which are checked for supported features.</param>
    /// <returns>True iff a matching channel and its subdevice feature supported by the sub device could be determined.</returns>
    public bool TryGetSupportedFeature(
      Predicate<IPackageFeaturedChannel> channelMatching,
      IPhysicalDeviceModel providingDevice,
      out ICrossDeviceFeatureResult supportedFeatureResult,
      params IPhysicalDeviceModel[] devicesToCheck)
    {
      // The repository is disposed when this call returns, so it must not be kept in the result.
      using var repository = repositoryFactory.CreateRepository();

      return TryGetSupportedFeature(channelMatching, providingDevice, out supportedFeatureResult, repository, devicesToCheck);
    }

    /// <summary>
    /// Tries to get a matching channel and its subdevice feature supported by the sub device.
    /// </summary>
    /// <param name="channelMatching">The <see cref="Predicate{T}"/> which matches a specific feature's channel to a desired requirement.</param>
    /// <param name="providingDevice">The device that provides a feature. E.g. KNX 4 fold inputs with light sensor features. </param>
    /// <param name="supportedFeatureResult">The output containing further information about the controlled channel and hosting sub device.</param>
    /// <param name="repository">The repository object is used to receive sub devices available in a device.</param>
    /// <param name="devicesToCheck">The devices which are checked for supported features. This array is mostly empty and enables the ability to set a custom list of devices to check for supported features <para/>This functionality should be used as a last resort!</param>
    /// <returns>True iff a matching channel and its subdevice feature supported by the sub device could be determined.</returns>
    public bool TryGetSupportedFeature(
      Predicate<IPackageFeaturedChannel> channelMatching,
      IPhysicalDeviceModel providingDevice,
      out ICrossDeviceFeatureResult supportedFeatureResult,
      IRepository repository,
      params IPhysicalDeviceModel[] devicesToCheck)
    {
      // Without a matching provided channel no device is searched at all.
      if (TryGetProvidedFeatureChannel(channelMatching, providingDevice, out var channel, out var providedFeatureTypeUrn))
      {

        // An empty custom list falls back to every physical device in the project; a null device
        // collection becomes an empty array, so the loop finds nothing.
        var subDevices = devicesToCheck.Any() ? devicesToCheck
                                              : devicesCollectionProvider.GetAllPhysicalDevices()?.ToArray() ?? Array.Empty<IPhysicalDeviceModel>();

        foreach (var physicalDevice in subDevices)
        {
          // Only the first sub device of each device is checked for the feature-master flag; no
          // sub devices counts as not master.
          if (IsSubDeviceModelFeatureMaster(physicalDevice, repository))
          {
            var deviceFeatures = GetDeviceFeaturesFromPackageId(physicalDevice.PackageId);
            // The first supported feature with the same type URN wins, so device order decides the
            // hosting device when several match.
            var supportedFeature = deviceFeatures?.SupportedFeatures?.FirstOrDefault(supFeature => supFeature.TypeUrn.Equals(providedFeatureTypeUrn));

            if (supportedFeature is not null)
            {
              supportedFeatureResult = supportedFeatureResultCreator();
              supportedFeatureResult.FeatureTypeUrn = providedFeatureTypeUrn;
              supportedFeatureResult.Channel = channel;
              supportedFeatureResult.SupportedFeature = supportedFeature;
              supportedFeatureResult.HostingDevice = physicalDevice;

              // Only the concrete result type carries parameter sets; other results created by the
              // factory get just the four common properties.
              if (supportedFeatureResult is CrossDeviceFeatureResult crossDeviceFeatureResult)
              {
                crossDeviceFeatureResult.ParameterSets = supportedFeature.ParameterSets;
              }
              
              return true;
            }
          }
        }
      }

      // Both out values are reset on every failing path so callers never see stale data.
      supportedFeatureResult = null;
      return false;
    }

    /// <summary>
    /// Tries to get the channel which provides the given cross-device feature.
    /// </summary>
    /// <param name="channelMatching">The <see cref="Predicate{T}"/> which matches a specific feature's channel to a desired requirement.</param>
    /// <param name="providingDevice">The feature providing device.</param>
    /// <param name="packageFeaturedChannel">The output for the channel providing the given cross-device feature.</param>
    /// <returns>True iff a channel was found that provides the given cross-device feature; otherwise false.</returns>
    public bool TryGetProvidedFeatureChannel(
      Predicate<IPackageFeaturedChannel> channelMatching,
      IPhysicalDeviceModel providingDevice,
      out IPackageFeaturedChannel packageFeaturedChannel)
    {
      // Public overload that discards the feature type URN.
      return TryGetProvidedFeatureChannel(channelMatching, providingDevice, out packageFeaturedChannel, out _);
    }

    bool TryGetProvidedFeatureChannel(
      Predicate<IPackageFeaturedChannel> channelMatching,
      IPhysicalDeviceModel providingDevice,
      out IPackageFeaturedChannel packageFeaturedChannel,
      out string providedFeatureTypeUrn)
    {
      // A null providing device yields a null package id; the lookup then has to return null for
      // the method to report false.
      var deviceFeatures = GetDeviceFeaturesFromPackageId(providingDevice?.PackageId);
      if (deviceFeatures?.ProvidedFeatures is { } providedFeatures)
      {
        // Provided features are searched in declaration order and the first one with a matching
        // channel wins.
        foreach (var providedFeature in providedFeatures)
        {
          var providedFeatureChannel = ProvidedFeatureHasMatchingChannel(providedFeature, channelMatching);

          if (providedFeatureChannel is not null)
          {
            packageFeaturedChannel = providedFeatureChannel;
            providedFeatureTypeUrn = providedFeature.TypeUrn;
            return true;
          }
        }
      }

      packageFeaturedChannel = null;
      providedFeatureTypeUrn = null;
      return false;
    }

    IPackageFeaturedChannel ProvidedFeatureHasMatchingChannel(IPackageProvidedFeature providedFeature, Predicate<IPackageFeaturedChannel> channelMatching)
    {
      if (providedFeature is not null)
      {
        // A null channel list gives null, which the caller treats as no match.
        return providedFeature.FeaturedChannels?.FirstOrDefault(channelMatching.Invoke);
      }
      return null;
    }

    bool IsSubDeviceModelFeatureMaster(IPhysicalDeviceModel deviceModel, IRepository repository)
    {
      var availableSubDevices = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(deviceModel, repository);

      return availableSubDevices?.FirstOrDefault()?.IsFeatureMaster ?? false;
    }

    IPackageDeviceFeatures GetDeviceFeaturesFromPackageId(string packageId)
    {
      return GetPackageFeatureDefinitions(packageId)?.DeviceFeatures;
    }

    IPackageFeatureDefinitions GetPackageFeatureDefinitions(string packageId)
    {
      return availableDevicePackageCollection[packageId]?.CrossDeviceFeatures;
    }
  }
}
