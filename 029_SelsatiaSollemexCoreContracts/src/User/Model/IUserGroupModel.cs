/*
 * A user group entity whose role is a settable UserRole value.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.User.Model
{
	public interface IUserGroupModel : IEntityModel, IGdsObject
	{
		UserRole Role { get; set; }
	}
}
