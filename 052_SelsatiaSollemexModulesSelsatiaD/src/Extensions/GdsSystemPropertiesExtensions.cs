/*
 * Reports a device healthy only when every health state keyed "Maintenance" or "10" is true; null
 * states give false, and no such keys give true.
 */
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Extensions
{
	public static class GdsSystemPropertiesExtensions
	{
		public static bool IsDeviceHealthy( this GdsSystemProperties properties )
		{
			if ( properties.HealthStates != null )
			{
				return properties.HealthStates.Where( hs => hs.Key.Equals( "Maintenance" ) || hs.Key.Equals( "10" ) ).All( hs => hs.Value );
			}

			return false;
		}
	}
}
