/*
 * Exposes the current group address style with change notification, and turns a raw 16-bit group
 * address into a styled string.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IGroupAddressStyleService : INotifyPropertyChanged
   {
      GroupAddressStyleEnum GroupAddressStyle { get; }

      string GetStyledGroupAddress(ushort groupAddress);
   }
}
