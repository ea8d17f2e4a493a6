/*
 * Pairs a capability check with building a control for a physical device.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointViewCandidate
   {
      bool CanShow(IPhysicalDeviceModel physicalDeviceModel);

      Control Show(IPhysicalDeviceModel physicalDeviceModel);
   }
}
