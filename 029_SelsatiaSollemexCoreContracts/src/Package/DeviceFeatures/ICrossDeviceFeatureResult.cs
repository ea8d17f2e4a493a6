namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

  /// <summary>
  /// Every property is settable, so the result can be filled in bit by bit while it is being
  /// resolved.
  /// </summary>
  public interface ICrossDeviceFeatureResult : IPackageParameterSetsHostModel, IPackageParameterHostBaseModel
  {
    /// <summary>
    /// The urn of the feature type that was found.
    /// </summary>
    string FeatureTypeUrn { get; set; }

    /// <summary>
    /// The channel providing the feature
    /// </summary>
    IPackageFeaturedChannel Channel { get; set; }

    /// <summary>
    /// The supported feature with all parameters 
    /// </summary>
    IPackageSupportedFeature SupportedFeature { get; set; }

    /// <summary>
    /// The device hosting the providing feature
    /// </summary>
    Device.IPhysicalDeviceModel HostingDevice { get; set; }
  }
}
