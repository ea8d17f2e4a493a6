namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces
{
  using Selsatia.Sollemex.Core.Contracts.DevicePackage;

  /// <summary>The view models of the packages of a <see cref="ILocatableDevicePackageCollection"/>.</summary>
  public interface ILocatableDevicePackageViewModelCollection : IDevicePackageViewModelCollection
  {
  }
}
