/*
 * Declares a model type with no members, data or behavior.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models {
  public class ProjectDevicePackageModel {
  }
}
