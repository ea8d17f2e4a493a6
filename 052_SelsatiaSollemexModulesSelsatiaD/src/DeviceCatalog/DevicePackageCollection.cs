/*
 * Wraps a sequence of catalog items, and each filter returns a new collection over a deferred
 * Where of the current one. The major/minor filter and GetMaxVersion parse FirmwareVersion with
 * System.Version, so an item with an unparsable version throws when the sequence is enumerated.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
   using Selsatia.Sollemex.Core.Contracts.Device;
   using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;

	[System.Obsolete("OBVOBEX 1.2 code - do not merge to OBVOBEX 2.0")]
	public class DevicePackageCollection : IDevicePackageCollection
	{
		/// <summary>
		/// Held by reference and enumerated again on every pass; it is never copied into a list.
		/// </summary>
		private IEnumerable<IDeviceCatalogItemModel> deviceCatalogItemModels;

		[System.Obsolete("OBVOBEX 1.2 code - do not merge to OBVOBEX 2.0")]
		public DevicePackageCollection(IDeviceCatalogService catalogService)
			: this(catalogService.Items)
		{
		}

		internal DevicePackageCollection(IEnumerable<IDeviceCatalogItemModel> catalogItemModels)
		{
			this.deviceCatalogItemModels = catalogItemModels;
		}

		public IEnumerator<IDeviceCatalogItemModel> GetEnumerator()
		{
			return this.deviceCatalogItemModels.GetEnumerator();
		}

		public IDevicePackageCollection GetDevicesByTypeCode(string deviceTypeCode)
		{
         return new DevicePackageCollection(this.Where(dci => dci.Type == deviceTypeCode));
      }

		public IDevicePackageCollection GetDeviceByMajorAndMinorVersion(string requestedVersionString)
      {
         System.Version requestedVersion = new System.Version(requestedVersionString);

		   return new DevicePackageCollection(
			   this.Where(dci =>
			   {
                  var version = new System.Version(dci.FirmwareVersion);
                  return version.Major == requestedVersion.Major && version.Minor == requestedVersion.Minor;
			   }
			   ));
      }

		public IDeviceCatalogItemModel GetMaxVersion()
		{
         // An empty collection gives null. OrderBy is stable, so among equal versions the one that
         // comes last in source order wins.
         return this.OrderBy(cim => new System.Version(cim.FirmwareVersion)).LastOrDefault();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
