/*
 * Maps UI type and typed-element subtype values to icon ids, either as nullable integers or as
 * strings.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IRoomToIconIdConverter
	{
		int? Convert(UiTypeEnum type);
		int? Convert(TypedElementSubTypeEnum type);

		string ConvertToString(UiTypeEnum type);
		string ConvertToString(TypedElementSubTypeEnum type);


	}
}
