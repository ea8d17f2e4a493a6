/*
 * Built-in user kinds; User is declared first, so it is value 0 and the default.
 */
namespace Selsatia.Sollemex.Core.Contracts.User.Service
{
	public enum BuiltInUserTypes
	{
		User,
		Everyone,
		System,
		Admin,
		Installer,
		Device,
		Intercom,
		AdminUser,
		Administrators,
		AdministratorsRestricted,
		Default,
		Editors,
		Guest,
		Invalid,
		Physician,
		SecurityUser,
		ServiceTechnician
	}
}
