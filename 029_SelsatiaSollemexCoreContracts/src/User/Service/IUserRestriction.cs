namespace Selsatia.Sollemex.Core.Contracts.User.Service
{
	/// <summary>
	/// This interface should represent the presence of certain restrictions
	/// on the number of the allowed user accounts in general excluding the 
	/// built-in users.
	/// 
	/// On the next iterations we can use this one to incorporate more restricitons
	/// like user group, permissions per project and etc.
	/// </summary>
	public interface IUserRestriction
	{
		/// <summary>
		/// Gets the maximum number of running accounts.
		/// </summary>
		int MaxUserCount { get; }
	}
}
