/*
 * User roles, converted through DefaultEnumTypeConverter; User is declared first, so it is value 0
 * and the default.
 */
using System.ComponentModel;

using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.User.Model
{
	[TypeConverter(typeof(DefaultEnumTypeConverter<UserRole>))]
	public enum UserRole
	{
		User,
		Administrator,
		Installer,
		SecurityGuard,
		None,
		ZoneManager,
		Intercom
	}
}
