/*
 * Equality comparer that treats two device catalog items as equal when their firmware version,
 * type and hardware version all match.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
	public class DeviceCatalogItemModelComparer : IEqualityComparer<IDeviceCatalogItemModel>
	{
		#region Implementation of IEqualityComparer<IDeviceCatalogItemModel>

		public bool Equals( IDeviceCatalogItemModel x, IDeviceCatalogItemModel y )
		{
			// A null argument on either side, including two nulls, compares as unequal.
			if( ReferenceEquals( x, null ) || ReferenceEquals( y, null ) )
			{
				return false;
			}

			return x.FirmwareVersion.Equals( y.FirmwareVersion )
					&& x.Type.Equals( y.Type )
					&& x.HardwareVersion.Equals( y.HardwareVersion );
		}

		public int GetHashCode( IDeviceCatalogItemModel codeh )
		{
			return codeh.GetHashCode();
		}

		#endregion
	}
}
