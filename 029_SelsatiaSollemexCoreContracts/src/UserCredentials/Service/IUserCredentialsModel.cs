namespace Selsatia.Sollemex.Core.Contracts.UserCredentials.Service
{
	/// <summary>
	/// Credentials stored for one system of the project; the import names its elements after these
	/// members.
	/// </summary>
	public interface IUserCredentialsModel
	{
		SystemTypeEnum SystemType { get; }
		string SdaAuthorizationKey { get; }
	}
}
