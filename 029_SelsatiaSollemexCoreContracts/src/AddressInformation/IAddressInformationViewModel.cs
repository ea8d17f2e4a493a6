/*
 * Declares a test of whether one item matches a given filter string.
 */
namespace Selsatia.Sollemex.Core.Contracts.AddressInformation
{
    public interface IAddressInformationViewModel
	{
		bool Matches(string filterString);
	}
}
