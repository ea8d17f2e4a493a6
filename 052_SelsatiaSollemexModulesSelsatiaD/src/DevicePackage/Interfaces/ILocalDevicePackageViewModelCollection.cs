namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces
{
  /// <summary>The view models of the locally installed device packages.</summary>
  public interface ILocalDevicePackageViewModelCollection : ILocatableDevicePackageViewModelCollection
  {
  }
}
