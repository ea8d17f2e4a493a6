using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Core.Contracts.DragDrop
{
  /// <summary>
  /// Transfer object for an <see cref="Package.IPackageDeviceModel"/>
  /// </summary>
  public interface IDevicePackageModelTransferObject : ITransferObject, ISerializable
  {
    /// <summary>
    /// Identifies the package being dragged; the data is serializable so it can cross a drag and
    /// drop boundary.
    /// </summary>
    string DevicePackageId { get; set; }

    /// <summary>
    /// Hides the base Name so it can also be set.
    /// </summary>
    new string Name { get; set; }
  }
}
