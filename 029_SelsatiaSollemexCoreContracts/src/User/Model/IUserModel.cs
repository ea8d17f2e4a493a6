/*
 * A user entity with a built-in type, visibility and edit flags, a PIN and an alarm PIN with a PIN
 * reset flag, and a numeric user id. It holds time-restricted access with weekday flags and up to
 * two nullable time windows, a password with a reset flag and a comment, read-only admin and
 * installer checks, and remote access email settings.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.User.Service;

namespace Selsatia.Sollemex.Core.Contracts.User.Model
{
	public interface IUserModel : IOrderedModel, IGdsObject
	{
		bool IsDeletable { get; set; }
		BuiltInUserTypes Type { get; set; }
		bool IsVisible { get; }
		bool IsEditable { get; set; }
		string PinCode { get; set; }
		bool ResetPinCode { get; set; }
		string AlarmPinCode { get; set; }
		int UserId { get;  set; }
		bool TimeRestrictedAccessActive { get; set; }
		bool[] WeekDaysAccess { get; set; }
		TimeSpan? AccessTimeFrom { get; set; }
		TimeSpan? AccessTimeTo { get; set; }
		bool SecondTimePeriodActive { get; set; }
		TimeSpan? AccessTimeFrom2 { get; set; }
		TimeSpan? AccessTimeTo2 { get; set; }
		string Password { get; set; }
		bool ResetPassword { get; set; }
		bool IsUserAdmin { get; }
		bool IsUserInstaller { get; }
		string EmailAddress { get; set; }
		string LastSetSdaPortalEmail { get; set; }
		bool RemoteAccessEnabled { get; set; }
		string PasswordComment { get; set; }
	}
}
