using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts.User.Model
{
	/// <summary>
	/// A visualization profile (of a user or the profile collection) that holds its own generic parameters.
	/// </summary>
	public interface IProfileModel : ITypedElementModel, IGenericParameterHostModel
	{
	}
}
