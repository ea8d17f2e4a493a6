/*
 * Exception raised when a template device and a discovered device report different versions; it
 * keeps both version strings and builds its message from them, template first, then discovered.
 */
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
	public class FirmwareMismatchException : ExpectedException
	{
		public FirmwareMismatchException( string templateDeviceVersion, string discoveredDeviceVersion )
			:
				base( string.Format( "Template device version=[{0}], Discovered device version=[{1}]", templateDeviceVersion, discoveredDeviceVersion ) )
		{
			this.TemplateDeviceVersion = templateDeviceVersion;
			this.DiscoveredDeviceVersion = discoveredDeviceVersion;
		}

		public string TemplateDeviceVersion { get; private set; }

		public string DiscoveredDeviceVersion { get; private set; }
	}
}
