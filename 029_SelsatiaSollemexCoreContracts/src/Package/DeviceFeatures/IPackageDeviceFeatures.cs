namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  using System.Collections.Generic;

  /// <summary>
  /// Provided features are ones this device offers to other devices. Supported features are ones it
  /// can use from them.
  /// </summary>
  public interface IPackageDeviceFeatures
  {
    IEnumerable<IPackageProvidedFeature> ProvidedFeatures { get; }

    IEnumerable<IPackageSupportedFeature> SupportedFeatures { get; }

    /// <summary>
    /// Slots-Definitions for Device-based-Functions.
    /// Usage/merging same as other Interfaces.
    /// Name of Slots given by IPackageParameterSetsModel (merge all 
    /// under Device-/Component- Features Interface)
    /// </summary>
    Package.IPackageSlotsDefinitionsModel SlotDefinitions { get; }
  }

  /// <summary>
  /// Features for the whole device, plus features for each component.
  /// </summary>
  public interface IPackageFeatureDefinitions
  {
    IPackageDeviceFeatures DeviceFeatures { get; }

    IEnumerable<IPackageComponentFeatures> ComponentsFeatures { get; }
  }
}
